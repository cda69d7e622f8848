/*
 * One row per payment date with no key. Pay_Date text and Child_Pay_Number are indexed, and
 * Pay_Date_Day orders rows in SelectPayMonth.
 */
using SQLite;

namespace EVTEREX.ic_db
{
    [Table("pay_date_list")]
    class table_pay_date_list
    {
        [Indexed]
        public string Pay_Date { get; set; }
        [Indexed]
        public int Child_Pay_Number { get; set; }
        public int Pay_Date_Day { get; set; }

    }
}
