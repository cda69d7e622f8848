/*
 * Static helpers for checking and parsing numbers in text, validating mail addresses and
 * converting between bool and 0/1 ints. ParseDecimal and ParseDouble share one rule for deciding
 * whether '.' or ',' is the decimal separator.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;

namespace PrivaLix
{
    public class CoreValue
    {

        /// <summary>
        /// Check if String is a number
        /// </summary>
        public static bool IsNum(string ValueToCheck){
            // Only the empty string, or non-blank text that int.TryParse rejects under the current
            // culture, gives false; e.g. "12" and "-3" are true, "1.5" and "abc" false.
            bool IsNum = true;
            if (ValueToCheck != ""){
                int num;
                bool areTheySame = int.TryParse(ValueToCheck, out num);
                if (!String.IsNullOrWhiteSpace(ValueToCheck) && !areTheySame)
                {
                    IsNum = false;
                }
            } else {
                IsNum = false;
            }
            return IsNum;
        }

        public static bool IsNum(object value){
			// Checks the boxed runtime type, not the content: the string "5" gives false, while 5
			// and 5.0m give true.
			return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal;
        }
            

		public static bool IsDec(string ValueToCheck){
			bool IsNum = true;
            decimal num;
            // Dots become commas before parsing with the current culture, so whether "1.5" counts
            // depends on that culture's decimal separator; blank text counts as decimal.
            bool areTheySame = decimal.TryParse(ValueToCheck.Replace('.', ','), out num);
			if (!String.IsNullOrWhiteSpace(ValueToCheck) && !areTheySame)
			{
                IsNum = false;
			}
			return IsNum;
		}

        public static Decimal ParseDecimal(object value)
        {
            Decimal a;
            String instring = value.ToString();
            IEnumerable<Char> allChars = instring.ToCharArray().ToList();
            IEnumerable<Char> punctuationChars = allChars.Where(ch => ch == '.' || ch == ',');
            IEnumerable<Char> dotsChars = allChars.Where(ch => ch == '.');
            IEnumerable<Char> commaChars = allChars.Where(ch => ch == ',');

            // With at most one separator it is taken as the decimal point: "1,5" gives 1.5 and
            // "1,234" gives 1.234, not 1234.
            if (punctuationChars.Count() <= 1)
            {
                Decimal.TryParse(instring.Replace(',', '.'),NumberStyles.Any,CultureInfo.InvariantCulture, out a);
            }
            else if (dotsChars.Count() <= 1 && (commaChars.Count() > 1 || instring.LastIndexOf('.') > instring.LastIndexOf(',')))
            {
                // Reached when the dot comes last or commas repeat, making commas thousands
                // separators: "1,234.56" and "1,234,567" both drop their commas.
                Decimal.TryParse(instring.Replace(",", String.Empty), NumberStyles.Any, CultureInfo.InvariantCulture, out a);
            }
            else if (commaChars.Count() <= 1 && (dotsChars.Count() > 1 || instring.LastIndexOf(',') > instring.LastIndexOf('.')))
            {
                // Mirror case: the comma comes last or dots repeat, e.g. "1.234,56" becomes
                // 1234.56 and "1.234.567" becomes 1234567.
                Decimal.TryParse(instring.Replace(".", String.Empty).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out a);
            }
            else
            {
                // Repeated dots and repeated commas together, as in "1.2.3,4,5", fit no branch and
                // throw.
                throw new Exception("Error parsing " + instring + " as decimal, try removing thousand separators (if any)");
            }
            // A failed TryParse leaves a at zero, so text such as "abc" returns 0 without an
            // error.
            return a;
        }

        /// <summary>
        /// Same separator rules and examples as ParseDecimal, parsed as Double.
        /// </summary>
        public static Double ParseDouble(object value)
        {
            Double a;
            String instring = value.ToString();
            IEnumerable<Char> allChars = instring.ToCharArray().ToList();
            IEnumerable<Char> punctuationChars = allChars.Where(ch => ch == '.' || ch == ',');
            IEnumerable<Char> dotsChars = allChars.Where(ch => ch == '.');
            IEnumerable<Char> commaChars = allChars.Where(ch => ch == ',');

            if (punctuationChars.Count() <= 1)
            {
                Double.TryParse(instring.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out a);
            }
            else if (dotsChars.Count() <= 1 && (commaChars.Count() > 1 || instring.LastIndexOf('.') > instring.LastIndexOf(',')))
            {
                Double.TryParse(instring.Replace(",", String.Empty), NumberStyles.Any, CultureInfo.InvariantCulture, out a);
            }
            else if (commaChars.Count() <= 1 && (dotsChars.Count() > 1 || instring.LastIndexOf(',') > instring.LastIndexOf('.')))
            {
                Double.TryParse(instring.Replace(".", String.Empty).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out a);
            }
            else
            {
                throw new Exception("Error parsing " + instring + " as decimal, try removing thousand separators (if any)");
            }
            return a;
        }

        public static bool IsValidMail(string email){
			try{
				// MailAddress throws on null or unparsable input, which the catch turns into
				// false.
				MailAddress m = new MailAddress(email);
				string[] hostparts = m.Host.Split('.');
				if (hostparts.Count() == 1){
					return false;
				}

				if (hostparts.Last().Length < 2){
					return false;
				}
				return m.Address == email;
			}catch{
				return false;
			}
		}

		public static int ConvertBoolToInt(bool ValueToConvert){
			if (ValueToConvert){
				return 1;
			} else {
				return 0;
			}
		}

		public static bool ConvertIntToBool(int ValueToConvert){
			// Only exactly 1 maps to true; 2 or -1 map to false.
			if (ValueToConvert == 1){
				return true;
			} else {
				return false;
			}
		}

		public static bool InvertBool(bool ValueToConvert){
			if (ValueToConvert){
				return false;
			} else {
				return true;
			}
		}
	}
}
