namespace TMPro
{
    /// <summary>
    /// Validator to check for only the valid characters of 0 - 9
    /// </summary>
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        /// <summary>
        /// Function to validate the character to return the accepted character.
        /// </summary>
        /// <param name="text">The string given as input.</param>
        /// <param name="pos">The position where the character will be inserted.</param>
        /// <param name="ch">The current character to be inserted and which needs validation.</param>
        /// <returns>Returns the character that was accepted.</returns>
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Only ASCII 0-9 are accepted; the digit is inserted at the caret, which moves past it.
            if (ch >= '0' && ch <= '9')
            {
                text = text.Insert(pos, ch.ToString());
                pos += 1;
                return ch;
            }
            // A return value of (char)0 rejects the character and leaves text and pos unchanged.
            return (char)0;
        }
    }

    /// <summary>
    /// Custom validator for formatting Phone numbers as (999) 999 - 9999
    /// </summary>
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        /// <summary>
        /// Function to validate the character to return the accepted character.
        /// </summary>
        /// <param name="text">The string given as input.</param>
        /// <param name="pos">The position where the character will be inserted.</param>
        /// <param name="ch">The current character to be inserted and which needs validation.</param>
        /// <returns>Returns the character that was accepted.</returns>
        public override char Validate(ref string text, ref int pos, char ch)
        {
            UnityEngine.Debug.Log("Trying to validate...");
    
            // Non-digits are rejected before any formatting.
            if (ch < '0' || ch > '9') // Numbers between 0 - 9
                return (char)0;
    
            // Only the case where i equals this length adds text. pos is overwritten on every
            // pass, so it ends at the value from that last case.
            int length = text.Length;
    
            // Format as (999) 999 - 9999
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        if (i == length)
                            text = "(" + ch.ToString();
                        // Example: empty text and '5' gives "(5", pos 2.
                        pos = 2;
                        break;
                    case 1:
                        if (i == length)
                            text = text + ch.ToString();
                        pos = 2;
                        break;
                    case 2:
                        if (i == length)
                            text = text + ch.ToString();
                        pos = 3;
                        break;
                    case 3:
                        if (i == length)
                            text = text + ch.ToString() + ") ";
                        pos = 6;
                        break;
                    case 4:
                        if (i == length)
                            text = text + ") " + ch.ToString();
                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                            text = text + " " + ch.ToString();
                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                            text = text + ch.ToString();
                        pos = 7;
                        break;
                    case 7:
                        if (i == length)
                            text = text + ch.ToString();
                        pos = 8;
                        break;
                    case 8:
                        if (i == length)
                            text = text + ch.ToString() + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == length)
                            text = text + "-" + ch.ToString();
                        pos = 11;
                        break;
                    case 10:
                        if (i == length)
                            text = text + ch.ToString();
                        pos = 11;
                        break;
                    case 11:
                        if (i == length)
                            text = text + ch.ToString();
                        pos = 12;
                        break;
                    case 12:
                        if (i == length)
                            text = text + ch.ToString();
                        pos = 13;
                        break;
                    case 13:
                        if (i == length)
                            text = text + ch.ToString();
                        pos = 14;
                        break;
                    // At length 14 or more the text isn't changed, and the loop leaves pos at 14.
                    default:
                        break;
                }
            }
            return ch;
        }
    }
}
