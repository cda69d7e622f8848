using PrivaLix.helper;

namespace EVTEREX.ic_viewmodel
{
    /// <summary>
    /// A child's case from age 18 (ConfigProject.Child_Case_List): ID is stored in
    /// child_list.Child_Case, Name_Old is the label older app versions stored, Name_Lang the
    /// translator key of its text.
    /// </summary>
    public class Case
    {
        public int ID { get; set; }
        public string Name_Old { get; set; }
        public string Name_Lang { get; set; }

        /// <summary>
        /// The translated text; a Picker without ItemDisplayBinding shows this.
        /// </summary>
        public override string ToString()
        {
            return Translator.Instance[Name_Lang];
        }
    }
}
