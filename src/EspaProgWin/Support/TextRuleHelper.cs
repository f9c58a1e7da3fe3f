/*
 * Expands a text rule into output text by substituting per-placeholder info strings that callers
 * store with SetInfoText. GenerateTextFromRule reads the rule one character at a time through a
 * state machine. Plain characters are copied. Each bracketed rule picks a placeholder by its
 * character through PlaceholderFactory, a line break, or a hex character code, with optional
 * pre-text, an offset/length window and post-text. The info map and the rule string are the shared
 * state, so info texts must be set before generating. GenerateObjectText reformats the stored
 * object text in place, and Clone copies both the rule and the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using EspaProgWin.Support.Placeholder;

namespace EspaProgWin.Support
{
    /// <summary>
    /// Class TextRuleHelper
    /// </summary>
    public class TextRuleHelper : ICloneable
    {
        /// <summary>
        /// Per-rule flags. FL_ADD_CHARACTER and FL_ADD_REPLACEMENT are cleared for every input
        /// character; the others last until a rule completes or a new '[' resets them.
        /// </summary>
        [Flags]
        private enum Flag
        {
            None = 0x00,
            FL_OFFSET_NEGATIV = 0x01,
            FL_LENGTH_NEGATIV = 0x02,
            FL_ADD_CHARACTER = 0x04,
            FL_ADD_REPLACEMENT = 0x08,
            FL_OFFSET_IS_HEXCODE = 0x10,
            FL_RULE_COMPLETE = 0x20
        }

        /// <summary>
        /// Parser states for GenerateTextFromRule. ST_START copies plain text; the other states
        /// track the position inside a bracketed rule.
        /// </summary>
        private enum State
        {
            ST_START,
            ST_TYPE,
            ST_PRETEXT,
            ST_OFFSET,
            ST_LENGTH,
            ST_LENGTH_CONT,
            ST_POSTTEXT,
            ST_FINISH
        }

        /// <summary>
        /// dictionary of mapping text 
        /// </summary>
        Dictionary<Placeholder.Placeholder.Type, string> m_textInfoMap = new Dictionary<Placeholder.Placeholder.Type, string>();
        /// <summary>
        /// text for text rule
        /// </summary>
        string m_textRule = "";

        
        /// <summary>
        /// Gets or Sets for property TextRule.
        /// </summary>
        public string TextRule
        {
            get { return m_textRule; }
            set { m_textRule = value; }
        }

        /// <summary>
        /// Create a new <see cref="TextRuleHelper" /> instance.
        /// </summary>
        public TextRuleHelper()
        {
        }

        /// <summary>
        /// Returns an empty string, never null, for a placeholder with no stored text, so a missing
        /// entry makes that rule's replacement empty.
        /// </summary>
        public string GetInfoText(Placeholder.Placeholder.Type _placeholder)
        {
            string retVal;

            if(m_textInfoMap.TryGetValue(_placeholder, out retVal))
            {
                return retVal;
            }

            return "";
        }

        /// <summary>
        /// Relies on PlaceholderFactory returning null for a char that maps to no placeholder.
        /// </summary>
        public bool IsPlaceholder(char _placeholderChar)
        {
            Placeholder.Placeholder ph = PlaceholderFactory.CreateFromChar(_placeholderChar);

            return ph != null;
        }

        /// <summary>
        /// The factory result is dereferenced without a null check, so the char must be one that
        /// IsPlaceholder accepts; GenerateTextFromRule checks that before calling.
        /// </summary>
        public string GetInfoTextFromChar(char _placeholderChar)
        {
            Placeholder.Placeholder ph = PlaceholderFactory.CreateFromChar(_placeholderChar);

            return GetInfoText(ph.Id);
        }

        /// <summary>
        /// Overwrites any earlier text stored for the same id.
        /// </summary>
        public void SetInfoText(Placeholder.Placeholder.Type _id, string _text)
        {
            m_textInfoMap[_id] = _text;
        }

        /// <summary>
        /// Normalises an "object/group" text. The first part becomes a five-digit number and the
        /// second a two-digit number when _leadingZeros is set, e.g. " 12 / 3" gives "00012/03", or
        /// "12/3" without leading zeros. Parts after the second are dropped, as is a second part
        /// that is not a number. If the first part is not a number, the input comes back unchanged.
        /// </summary>
        public static string GenerateObjectText(string _objectText, bool _leadingZeros)
        {
            string[] splitArr = _objectText.Split('/');

            if (splitArr.Length >= 1)
            {
                int nSubObj;
                if (splitArr.Length > 0 && int.TryParse(splitArr[0].Trim(), out nSubObj))
                {
                    if (_leadingZeros) _objectText = string.Format("{0:00000}", nSubObj); else _objectText = string.Format("{0}", nSubObj);

                    int nGroup;
                    if (splitArr.Length > 1 && int.TryParse(splitArr[1].Trim(), out nGroup))
                    {
                        if (_leadingZeros) _objectText += string.Format("/{0:00}", nGroup); else _objectText += string.Format("/{0}", nGroup);
                    }
                }
            }

            return _objectText;
        }

        /// <summary>
        /// Rewrites the stored ObjectText entry in place. An unset entry is stored as an empty
        /// string, because GetInfoText yields "" and that does not parse.
        /// </summary>
        public void GenerateObjectText(bool _leadingZeros)
        {
            string objectText = GenerateObjectText(GetInfoText(Placeholder.Placeholder.Type.ObjectText), _leadingZeros);
            SetInfoText(Placeholder.Placeholder.Type.ObjectText, objectText);
        }

        

        /// <summary>
        /// Create <see cref="string"/> from text rule.
        /// </summary>
        /// <param name="_maxOutLength">maximum length of the generated text</param>
        /// <returns>the generated text</returns>
        public string GenerateTextFromRule(int _maxOutLength)
        {
            Flag flags = Flag.None;
            State state = State.ST_START;
            char ch = '\0';

            int offset = 0;     // start position in text or HEX offset
            int length = 0;     // length of text to use
            int hex = 0;        // hex number to handle with offset
            string rText = null;    // text to use in replacing process
            StringBuilder result = new StringBuilder(80);	// result string
            int in_pos = 0;         // input position
            // -1 means no pre-text is pending. Otherwise it holds the result length before the
            // pre-text, so an empty replacement can cut the pre-text off again.
            int first_text_appended_pos = -1;    // output start position of this rule

            /* parse */
            while (in_pos < m_textRule.Length)
            {
                // The post-increment keeps in_pos past ch. If the input ends inside an open rule,
                // only what was already appended for it remains.
                ch = m_textRule[in_pos++];

                // reset some flags
                flags &= ~(Flag.FL_ADD_CHARACTER);
                // These flags request output for the current character only, so they must be
                // cleared before each step.
                flags &= ~(Flag.FL_ADD_REPLACEMENT);

                if (ch == '[')	// start text rule
                { // reset state
                    // A '[' always starts a new rule and abandons any rule still open, because
                    // ST_START then resets offset, length, flags and pending pre-text.
                    state = State.ST_START;
                }

                switch (state)
                {
                    case State.ST_START:
                        if (ch == '[')
                        {
                            offset = 0;
                            length = 0;
                            flags = Flag.None;
                            first_text_appended_pos = -1;
                            state = State.ST_TYPE;
                        }
                        else
                        {
                            // Outside a rule every character is copied literally.
                            flags |= Flag.FL_ADD_CHARACTER;
                        }
                        break;
                    case State.ST_TYPE:
                        // Default next state; the pre-text and unknown-type cases below override
                        // it.
                        state = State.ST_OFFSET;
                        switch (ch)
                        {
                            case 'X':
                                rText = null;
                                // Hex rule: the digits that follow form a character code instead
                                // of an offset, so X41] appends the single char with code 0x41.
                                flags |= Flag.FL_OFFSET_IS_HEXCODE;
                                hex = 0;
                                break;
                            /* those without offset fall through without changing the state : */
                            case 'N':
                                // The line break takes offset and length like a placeholder: N]
                                // emits both characters, and N1] emits only the "\n".
                                rText = "\r\n";
                                break;
                            case Placeholder.Placeholder.PRETEXT_CHAR: /* format: '...' */
                                state = State.ST_PRETEXT;
                                // Pre-text is written straight into the result. Remembering where
                                // it began lets the replacement step remove it again when the
                                // replacement is empty.
                                first_text_appended_pos = result.Length;
                                break;
                            default:
                                if (IsPlaceholder(ch))
                                {
                                    rText = GetInfoTextFromChar(ch);
                                }
                                else
                                {
                                    rText = null;
                                    if (result.Length < _maxOutLength)
                                    {
                                        // An unknown type char puts the '[' and the char itself
                                        // back as literal text, then parsing returns to plain
                                        // copying.
                                        result.Append('[');
                                    }
                                    flags |= Flag.FL_ADD_CHARACTER; // add placeholder char back
                                    state = State.ST_START;
                                }
                                break;
                        }
                        /* in both cases go on and set length for right offset evaluation in next state */
                        if (rText != null)
                        {
                            // The default length spans the whole replacement, so a rule without
                            // ",length" uses everything from the offset on.
                            length = rText.Length;
                        }
                        break;
                    case State.ST_PRETEXT:
                        if (ch == Placeholder.Placeholder.PRETEXT_CHAR)
                        {
                            // After the closing delimiter, the next character is read as the rule
                            // type, so pre-text comes before the type char.
                            state = State.ST_TYPE;
                        }
                        else
                        {
                            flags |= Flag.FL_ADD_CHARACTER;
                        }
                        break;
                    case State.ST_OFFSET:
                        if (ch == '-') /* offset is counted backwards from the end */
                        {
                            // '-' may appear anywhere among the offset digits. It only sets a
                            // flag, which later turns the offset into a count from the end.
                            flags |= Flag.FL_OFFSET_NEGATIV;
                        }
                        else if (ch == ',') /* starts length parsing */
                        {
                            state = State.ST_LENGTH;
                        }
                        else if (ch == ']') /* ready to print with default values */
                        {
                            // With no length given, the replacement uses the default length set in
                            // ST_TYPE.
                            flags |= Flag.FL_ADD_REPLACEMENT;
                            flags |= Flag.FL_RULE_COMPLETE;
                        }
                        else if (ch == Placeholder.Placeholder.PRETEXT_CHAR)
                        {
                            // A delimiter after the offset ends the numbers and emits the
                            // replacement at once, before the post-text is read.
                            flags |= Flag.FL_ADD_REPLACEMENT;
                            state = State.ST_POSTTEXT;
                        }
                        /* parsing the number: */
                        else if ((flags & Flag.FL_OFFSET_IS_HEXCODE) != 0)
                        {
                            // Characters that are not hex digits are skipped. Each hex digit
                            // shifts the code left by four bits: '4' then '1' gives 0x41.
                            if (Uri.IsHexDigit(ch))
                            {
                                /* every new char is a new hex digit (displaced 4 bits to the left) */
                                hex = (hex << 4) + (ch > '9' ? char.ToUpperInvariant(ch) - 'A' + 10 : ch - '0');
                            }
                        }
                        else
                        {
                            // Non-digits are ignored here, so stray characters in the offset do
                            // not end the rule.
                            if (char.IsDigit(ch))
                            {
                                /* every new char is a new digit (times ten) */
                                offset = offset * 10 + (ch - '0');
                            }
                        }
                        break;
                    case State.ST_LENGTH:
                        if (ch == '-') /* negative count from the end of the string */
                        {
                            flags |= Flag.FL_LENGTH_NEGATIV;
                        }
                        else if (char.IsDigit(ch))
                        {
                            // The first digit replaces the default length instead of adding to it.
                            length = (ch - '0');
                            state = State.ST_LENGTH_CONT;
                        }
                        else if (ch == ']')
                        {
                            flags |= Flag.FL_ADD_REPLACEMENT;
                            flags |= Flag.FL_RULE_COMPLETE;
                        }
                        else
                        {
                            // Any other character ends the numbers without setting
                            // FL_ADD_REPLACEMENT, so ST_FINISH only waits for ']' and this rule
                            // outputs nothing.
                            state = State.ST_FINISH;
                        }
                        break;
                    case State.ST_LENGTH_CONT:
                        if (char.IsDigit(ch))
                        {
                            length = length * 10 + (ch - '0');
                        }
                        else if (ch == Placeholder.Placeholder.PRETEXT_CHAR) /* format: [X12,3'...'] */
                        {
                            flags |= Flag.FL_ADD_REPLACEMENT;
                            state = State.ST_POSTTEXT;
                        }
                        else if (ch == ']')
                        {
                            flags |= Flag.FL_ADD_REPLACEMENT;
                            flags |= Flag.FL_RULE_COMPLETE;
                        }
                        else
                        {
                            // As in ST_LENGTH, an unexpected character closes the rule without any
                            // replacement output.
                            state = State.ST_FINISH;
                        }
                        break;
                    case State.ST_POSTTEXT:
                        if (ch == Placeholder.Placeholder.PRETEXT_CHAR)
                        {
                            // The closing delimiter ends the post-text; everything up to ']' is
                            // then ignored.
                            state = State.ST_FINISH;
                        }
                        else if (rText != null && rText.Length > 0)    /* don't copy characters until there's really some replacement text! */
                        {
                            flags |= Flag.FL_ADD_CHARACTER;
                        }
                        break;
                    case State.ST_FINISH:
                        if (ch == ']')
                        {
                            flags |= Flag.FL_RULE_COMPLETE;
                        }
                        break;
                    default:
                        state = State.ST_START;
                        break;
                }	/* switch */

                // append the character
                if ((flags & Flag.FL_ADD_CHARACTER) != 0)
                {
                    // When the output is full, a literal character ends the whole parse, not just
                    // this rule. Replacement text below only stops appending.
                    if (result.Length < _maxOutLength)
                    {
                        result.Append(ch);
                    }
                    else
                    {
                        break;
                    }
                }

                if ((flags & Flag.FL_ADD_REPLACEMENT) != 0)
                {
                    if (rText != null) // append the replacement text
                    {
                        int replace_pos = 0;		// position in replacement string

                        if ((flags & Flag.FL_OFFSET_NEGATIV) != 0)
                        {
                            // Offset counted from the end: with rText "ABCDEF" and offset 2,
                            // offset becomes 4.
                            offset = rText.Length - offset;
                        }
                        if ((flags & Flag.FL_LENGTH_NEGATIV) != 0)
                        {
                            // A negative length drops that many characters from the end, after the
                            // offset. Offset 1 and length 2 on "ABCDEF" give length 3, i.e. "BCD".
                            length = rText.Length - offset - length;
                        }
                        // fix offset and length
                        offset = Math.Max(0, Math.Min(offset, rText.Length));
                        // Clamping keeps Substring in range. An offset past either end becomes 0
                        // or the text length, and the cut is limited to what follows the offset.
                        // Offset 4 with length 6 on "ABCDEF" gives "EF".
                        length = Math.Max(0, Math.Min(length, rText.Length));

                        // cut offset and length to content region
                        string cutText = rText.Substring(offset, Math.Min(length, rText.Length - offset));

                        // handle previous preText
                        if (first_text_appended_pos >= 0 && length == 0)
                        {
                            // A clamped length of zero also removes this rule's pre-text, so
                            // pre-text appears only when a replacement length is non-zero.
                            result.Length = first_text_appended_pos;
                        }

                        // append to result
                        while ((length--) != 0)
                        {
                            // Output stops at _maxOutLength or when the cut text runs out,
                            // whichever comes first, since length may exceed cutText.Length.
                            if (!(result.Length < _maxOutLength)) break;
                            if (!(replace_pos < cutText.Length)) break;
                            result.Append(cutText[replace_pos++]);
                        }
                    }
                    else if ((flags & Flag.FL_OFFSET_IS_HEXCODE) != 0) // if it was a hex, add it to the result
                    {
                        if (result.Length < _maxOutLength)
                        {
                            // The accumulated hex code is cast to a char and appended as one
                            // character.
                            result.Append(((char)hex));
                        }
                    }
                }

                if ((flags & Flag.FL_RULE_COMPLETE) != 0)
                {
                    // Completion resets flags and state, so the next character is copied as plain
                    // text again. rText is kept, but each rule type sets it before using it.
                    flags = Flag.None;
                    state = State.ST_START;
                    first_text_appended_pos = -1;
                }
            }	/* while */

            return result.ToString();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>the copy</returns>
        public object Clone()
        {
            TextRuleHelper trh = new TextRuleHelper();

            trh.TextRule = this.TextRule;
            // The map is copied into a new dictionary, so setting info texts on the clone leaves
            // this instance unchanged.
            trh.m_textInfoMap = new Dictionary<Placeholder.Placeholder.Type, string>(m_textInfoMap);

            return trh;
        }
    }
}
