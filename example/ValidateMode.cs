// The validator mode: plays TMP_InputField's part for the TMP input validators, typing TEXT one character at a time.
using System.IO;
using TMPro;

namespace Example
{
    public static class ValidateMode
    {
        /// <summary>Feeds TEXT from an empty field with the caret at 0; prints the text and caret the validator leaves.</summary>
        public static int Run(string kind, string text, TextWriter output)
        {
            TMP_InputValidator validator;
            switch (kind)
            {
                case "digit": validator = new TMP_DigitValidator(); break;
                case "phone": validator = new TMP_PhoneNumberValidator(); break;
                default:
                    System.Console.Error.WriteLine("usage: --validate digit|phone TEXT");
                    return 2;
            }
            string field = "";
            int caret = 0;
            foreach (char ch in text)
            {
                // The validator writes into the field itself; '\0' rejects the character.
                if (validator.Validate(ref field, ref caret, ch) == '\0')
                    output.WriteLine("rejected: " + ch);
            }
            output.WriteLine("text: " + field);
            output.WriteLine("caret: " + caret);
            return 0;
        }
    }
}
