/*
 * Checks what Live builds from its files at start: pages and buttons from Live.ini, and language
 * and background colour from param.ini, with defaults when Live.ini is missing or the language is
 * unknown.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace Live.Tests
{
    public class Start : Live_test
    {
        [Fact]
        public void Live_shows_the_pages_and_buttons_of_its_ini_file()
        {
            start();
            Assert.Equal(1, tab(0).TabCount);
            Assert.Equal("show", tab(0).TabPages[0].Text);
            Assert.Equal("chase\n< a >", button(0, 0, 0).Text);
            Assert.Equal("pan_tilt", button(0, 0, 1).Text);
            Assert.True(button(0, 0, 1).Top > button(0, 0, 0).Top);
            Assert.True(button(0, 0, 2).Left > button(0, 0, 0).Left);
            // The fade group starts at or right of the board group's right edge, so the two do not
            // overlap.
            Assert.True(control("groupBox_fade").Left >= control("groupBox_board").Right);
        }

        [Fact]
        public void A_missing_ini_file_is_created_and_settings_fall_back_to_their_defaults()
        {
            File.Delete(Path.Combine(folder, "Live", "Live.ini"));
            File.WriteAllText(Path.Combine(folder, "param.ini"), "[Language]\nSOFTWARE=KLINGON\n");
            start();
            // A missing Live.ini is written anew with one page named page1, and an unknown
            // language gives the English menu text.
            Assert.Equal("1", ini("page", "number"));
            Assert.Equal("page1", tab(0).TabPages[0].Text);
            Assert.Equal("Boards", control<System.Windows.Forms.ToolStripMenuItem>("board_ToolStripMenuItem").Text);
            Assert.Equal(Color.FromArgb(216, 228, 248), form.BackColor);
        }

        [Fact]
        public void The_language_and_background_come_from_param_ini()
        {
            File.WriteAllText(Path.Combine(folder, "param.ini"), "[Language]\nSOFTWARE=FRENCH\n[Color]\nBACKGROUND=102030\n");
            start();
            Assert.Equal("Tableaux", control<System.Windows.Forms.ToolStripMenuItem>("board_ToolStripMenuItem").Text);
            // BACKGROUND is read as hex RGB: 102030 gives red 0x10, green 0x20 and blue 0x30.
            Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30), form.BackColor);
        }
    }
}
