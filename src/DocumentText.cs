/*
 * Carries a piece of document text with an optional paragraph number and a hash stored as
 * lowercase hex.
 */
using System;

namespace AIProofread
{
    public class DocumentText
    {
        public string Hash { get; set; }
        public string Text { get; set; }

        public int ParagraphNumber { get; set; }

        public DocumentText() 
        {
        }

        public DocumentText(string text, int paragraphNumber) 
        {
            Text = text;
            ParagraphNumber = paragraphNumber;
        }

        public DocumentText(byte[] hash, string text) 
        {
            // BitConverter gives "AB-01" for bytes {0xAB, 0x01}; lowering the case and removing
            // the dashes gives "ab01".
            Hash = BitConverter.ToString(hash).ToLower().Replace("-", "");
            Text = text;
        }

        public DocumentText(byte[] hash, string text, int paragraphNumber)
        {
            Hash = BitConverter.ToString(hash).ToLower().Replace("-", "");
            Text = text;
            ParagraphNumber = paragraphNumber;
        }
    }
}
