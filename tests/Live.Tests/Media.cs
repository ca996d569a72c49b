/*
 * Checks how Live works with other programs. It reads the play and stop lines a TimeLine stub
 * prints and sends WM_COPYDATA messages through send_copydata as TimeLine or control_board would
 * send them. It also reads the lines printed by a ScreenControl stub listening on a local port.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Live.Tests
{
    // Timelines and multimedia: TimeLine and ScreenControl, and control_board's notices
    public class Media : Live_test
    {
        [Fact]
        public void A_timeline_button_asks_TimeLine_to_play_and_stop_its_file()
        {
            start();
            press(0, 2);
            Assert.True(on(0, 2));
            press(0, 2);
            // Pressing before TimeLine runs still turns the button on; the stub started afterwards
            // prints only the two later lines, as the final assert checks.
            Stub timeline = start_stub("TimeLine");
            set_button_field(0, 3, "on", true);
            press(0, 2);
            Assert.NotNull(timeline.wait_for("play intro.tml"));
            Assert.False(on(0, 3));
            press(0, 2);
            Assert.NotNull(timeline.wait_for("stop intro.tml"));
            Assert.Equal(new[] { "play intro.tml", "stop intro.tml" }, timeline.printed());
        }

        [Fact]
        public void TimeLine_orders_play_stop_and_clear_scenes_in_its_slots()
        {
            start();
            // Fields are separated by '|'. Slot 3 lands on struct_tabpage[39] button 1 and slot 2
            // on button 0, and a full path still loads the scene. This message sets speed 150 and
            // no_loop on its button, while the second gives speed -1.
            send_copydata(0x34, "3|C:\\shows\\chase.sce|2|150|0");
            Assert.Equal(1, (int)get("nb_scenes"));
            Assert.Equal(150, (int)button_field(39, 1, "speed"));
            Assert.True((bool)button_field(39, 1, "no_loop"));
            send_copydata(0x34, "2|pan_tilt|0|0|1");
            Assert.Equal(-1, (int)button_field(39, 0, "speed"));
            Assert.Equal(2, (int)get("nb_scenes"));
            // A message naming only slot 3 stops that slot's scene, and the 0x35 message with no
            // text clears every scene.
            send_copydata(0x37, "3");
            Assert.Equal(1, (int)get("nb_scenes"));
            send_copydata(0x35, "");
            Assert.Equal(0, (int)get("nb_scenes"));

            // A message missing fields, slot 1 and a non-numeric slot all start nothing, and a
            // stop for slot x changes nothing.
            send_copydata(0x34, "2|chase");
            send_copydata(0x34, "1|chase|2|100|1");
            send_copydata(0x34, "x|chase|2|100|1");
            send_copydata(0x37, "x");
            Assert.Equal(0, (int)get("nb_scenes"));
        }

        [Fact]
        public void When_a_timeline_ends_looping_buttons_restart_and_no_loop_buttons_stop()
        {
            ini_add("page1_button1", "name=outro.tml\nno_loop=yes\n");
            ini_replace("no_loop=yes\nname=chase", "no_loop=yes");
            start();
            Stub timeline = start_stub("TimeLine");
            press(0, 2);
            set_button_field(0, 0, "on", true);
            send_copydata(0x38, "");
            // The predicate ignores its line and counts plays of intro.tml; two plays mean the
            // looping button was started again when the timeline ended.
            Assert.NotNull(timeline.wait_for(line => timeline.printed().Count(printed => printed == "play intro.tml") == 2));
            Assert.True(on(0, 2));
            Assert.False(on(0, 0));
            Assert.Equal("stop outro.tml", timeline.wait_for("stop outro.tml"));
        }

        [Fact]
        public void A_chase_page_moves_on_when_its_timeline_ends()
        {
            // The third button is no_loop, so when its timeline ends it stops and the next button
            // on the sequential page starts.
            ini_add("page1", "sequential=yes\n");
            ini_add("page1_button3", "no_loop=yes\n");
            start();
            press(0, 2);
            send_copydata(0x38, "");
            Assert.True(on(0, 3));
        }

        [Fact]
        public void A_media_button_plays_on_ScreenControl_once_it_accepted_Live()
        {
            // A random port keeps this test's listener apart from others on the machine; param.ini
            // in the working folder tells Live where ScreenControl listens.
            int port = new Random().Next(20000, 30000);
            File.WriteAllText(Path.Combine(folder, "param.ini"), "[Network]\nSCREENCONTROLIP=127.0.0.1\nSCREENCONTROLPORT=" + port + "\n");
            Stub screencontrol = start_stub("ScreenControl.exe", port.ToString());
            ini_add("page1_button2", "name=film.avi\nno_loop=yes\n");
            ini_replace("no_loop=yes\nname=pan_tilt", "no_loop=yes");
            start();
            ((System.Windows.Forms.Timer)get("timer_init_screencontrol")).Stop();
            // With the connection timer stopped, Live has not contacted ScreenControl, so media
            // presses send nothing.
            press(0, 3);
            press(0, 3);
            pump(300);
            Assert.Empty(screencontrol.printed());

            // One manual tick connects. The last PLAY field is 1 for clip.avi and 0 for the
            // no_loop film.avi button.
            click("timer_init_screencontrol_Tick");
            Assert.NotNull(screencontrol.wait_for("SRK accepted"));
            Assert.NotNull(screencontrol.wait_for("SLI|0"));
            press(0, 3);
            Assert.NotNull(screencontrol.wait_for("PLAY|clip.avi|0|0|1"));
            press(0, 3);
            Assert.NotNull(screencontrol.wait_for("OFF|clip.avi"));
            press(0, 1);
            Assert.NotNull(screencontrol.wait_for("PLAY|film.avi|0|0|0"));
        }

        [Fact]
        public void Control_board_notices_turn_dmx_and_3d_off_and_read_the_fixtures_again()
        {
            start();
            set("live_dmx_is_on", true);
            set("live_3d_is_on", true);
            // Two notices turn DMX and 3D off. Another makes Live read fixture.ini again, so the
            // appended spot16 fixture raises nb_struct_16bits from 1 to 2.
            send_copydata(0x01, "");
            send_copydata(0x13, "");
            Assert.False((bool)get("live_dmx_is_on"));
            Assert.False((bool)get("live_3d_is_on"));
            Assert.Equal(1, (int)get("nb_struct_16bits"));
            File.AppendAllText(Path.Combine(folder, "fixture.ini"), "[Fixture2]\nname=spot2\naddress=20\nmodel=spot16\n");
            send_copydata(0x17, "");
            Assert.Equal(2, (int)get("nb_struct_16bits"));
        }
    }
}
