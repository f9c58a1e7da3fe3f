/*
 * Checks the text rule language of TextRuleHelper and the TextRuleEditForm preview built on it.
 * Helper gives every placeholder a fixed example value: code text "Feueralarm", element text
 * "Treppenhaus Nord", object "12/3" and an empty address. GenerateTextFromRule then applies
 * offsets, lengths, fixed pre and post texts, hex characters, line breaks and a length limit. The
 * dialog test sets the static MyApplication.MainWindow and the stored helper first, because the
 * form takes its settings and example values from them.
 */
using System.Linq;
using System.Windows.Forms;
using EspaProgWin.Forms;
using EspaProgWin.Support;
using EspaProgWin.Support.Placeholder;
using EspaProgWin.UserControls;
using Xunit;

namespace EspaProgWin.Tests
{
    public class TextRuleTests
    {
        static TextRuleHelper Helper(string _rule)
        {
            TextRuleHelper helper = new TextRuleHelper();
            helper.TextRule = _rule;
            helper.SetInfoText(Placeholder.Type.Appearance, "Ein");
            helper.SetInfoText(Placeholder.Type.CodeText, "Feueralarm");
            helper.SetInfoText(Placeholder.Type.ObjectText, "12/3");
            helper.SetInfoText(Placeholder.Type.ElementText, "Treppenhaus Nord");
            helper.SetInfoText(Placeholder.Type.AddressText, "");
            return helper;
        }

        static string Preview(Form _form)
        {
            return _form.Controls.Find("txtPreview", true)[0].Text;
        }

        [Fact]
        public void DialogPreviewFollowsRuleAndExampleValues()
        {
            // With LeadingZeros set, object text "12/3" previews as "00012/03".
            MyApplication.MainWindow = new MainView();
            MyApplication.MainWindow.espaConfig.LeadingZeros = true;
            // The stored helper's example values are what the dialog's preview starts from.
            MyApplication.StoreNewTextRuleHelperSettings(Helper(""));

            using (TextRuleEditForm form = MyApplication.CreateTextRuleEditForm("[C0,5]:[O] [E-4]"))
            {
                // [C0,5] keeps the first 5 characters, "Feuer"; [E-4] keeps the last 4, "Nord".
                Assert.Equal("Feuer:00012/03 Nord", Preview(form));

                ListBox placeholders = (ListBox)form.Controls.Find("lstPlaceholder", true)[0];
                // Selecting the element text placeholder ties txtExample to its example value, so
                // editing that box changes the preview at once: [E-4] of "Keller Sued" is "Sued".
                placeholders.SelectedIndex = placeholders.Items.IndexOf(placeholders.Items.Cast<Placeholder>().First(p => p.Id == Placeholder.Type.ElementText));
                form.Controls.Find("txtExample", true)[0].Text = "Keller Sued";
                Assert.Equal("Feuer:00012/03 Sued", Preview(form));

                form.Controls.Find("txtTextRule", true)[0].Text = "[E1,3]";
                // [E1,3] takes 3 characters from offset 1 of the changed example "Keller Sued",
                // giving "ell".
                Assert.Equal("ell", Preview(form));
                Assert.Equal("[E1,3]", form.TextRule);
            }
        }

        /// <summary>
        /// Example cases: [C2,-3] skips 2 characters of "Feueralarm" and drops the last 3, leaving
        /// "ueral"; [X41] and [X4a] insert the characters with those hex codes, "A" and "J"; [N]
        /// adds CRLF; a limit of 5 cuts "Feuer Treppenhaus Nord" to "Feuer"; pretext vanishes when
        /// its placeholder is empty; and an unknown [Q1] is copied literally.
        /// </summary>
        [Theory]
        [InlineData("['Code: 'C]", 99, "Code: Feueralarm")]     // Vortext vor dem Platzhalter
        [InlineData("x['Adr: 'A]y", 99, "xy")]                  // Vortext entfällt bei leerem Platzhalter
        [InlineData("[C0,5' !'] [E]", 99, "Feuer ! Treppenhaus Nord")]
        [InlineData("[C1,4]", 99, "euer")]
        [InlineData("[C-5]", 99, "alarm")]
        [InlineData("[C2,-3]", 99, "ueral")]
        [InlineData("a[X41]b[X4a]", 99, "aAbJ")]
        [InlineData("[C][N]", 99, "Feueralarm\r\n")]
        [InlineData("[C] [E]", 5, "Feuer")]
        [InlineData("abcdefg", 3, "abc")]
        [InlineData("a[Q1]b", 99, "a[Q1]b")]
        public void GenerateTextFromRule(string _rule, int _maxOutLength, string _expected)
        {
            Assert.Equal(_expected, Helper(_rule).GenerateTextFromRule(_maxOutLength));
        }
    }
}
