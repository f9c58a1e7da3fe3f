/*
 * Defines what every text-rule placeholder must supply: a single char, a label, a description and
 * a Type id. It also gives a default text rule, which is the char in brackets. Subclasses only
 * fill in these values. ToString returns the label, so a placeholder shows as its label wherever
 * it is displayed through ToString.
 */
using System;

namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Class Placeholder
    /// </summary>
    public abstract class Placeholder
    {
        /// <summary>
        /// Enumeration of Type.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// The values are explicit and run from 0 to 17 without gaps, so each one can be
            /// handled as a plain int.
            /// </summary>
            CodeText = 0,
            AddressText = 1,
            ObjectText = 2,
            ElementText = 3,
            EventText = 4,
            ParentText = 5,
            GrandparentText = 6,
            TypeText = 7,
            EventTime = 8,
            EventDate = 9,
            SystemTime = 10,
            SystemDate = 11,
            HexCode = 12,
            Appearance = 13,
            NewLine = 14,
            ElementIdHost = 15,
            ElementIdSequenceNo = 16,
            PanelNoText = 17
        }

        // textrule place holder types
        public const char CODE_CHAR         = 'C';
        public const char ADDRESS_CHAR      = 'A';
        public const char OBJECT_CHAR       = 'O';
        public const char ELEMENT_CHAR      = 'E';
        public const char EVENT_CHAR        = 'D';
        public const char PARENT_CHAR       = 'P';
        public const char GRANDPARENT_CHAR  = 'G';
        public const char TYPE_CHAR         = 'T';
        public const char EVENTTIME_CHAR    = 'H';
        public const char EVENTDATE_CHAR    = 'J';
        public const char SYSTIME_CHAR      = 'K';
        public const char SYSDATE_CHAR      = 'L';
        public const char HEXCODE_CHAR      = 'X';
        public const char APPEARANCE_CHAR   = 'M';
        public const char NEWLINE_CHAR      = 'N';
        public const char ELEMID_HOST_CHAR  = 'R';
        public const char ELEMID_SEQ_CHAR   = 'S';
        /// <summary>
        /// PRETEXT_CHAR is the only char constant with no matching Type value.
        /// </summary>
        public const char PRETEXT_CHAR      = '\'';
        public const char PANELNO_CHAR      = 'Z';

        /// <summary>
        /// Gets Char.
        /// </summary>
        public abstract char GetChar();
        /// <summary>
        /// Gets LabelText.
        /// </summary>
        public abstract string GetLabelText();

        public abstract string GetDescriptionText();

        public virtual string GetTextRule()
        {
            // This default gives, for example, "[C]" for the code-text placeholder;
            // HexCodePlaceholder overrides it to add a hex value after the char.
            return string.Format("[{0}]", GetChar());
        }

        /// <summary>
        /// Gets property Id.
        /// </summary>
        public abstract Placeholder.Type Id { get; }

        /// <summary>
        /// Gets string representation.
        /// </summary>
        public override string ToString()
        {
            return GetLabelText();
        }
    }
}
