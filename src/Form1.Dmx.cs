/*
 * Drives the live lighting output and its beat and spectrum displays. Two static callbacks take
 * beat and spectrum data and paint them into picture boxes. The beat callback also stores the beat
 * in auto_bpm_beat, which timer_dmx_Tick compares with its value from the previous tick to advance
 * beat-synced scenes. Each timer tick rebuilds the 1024-channel dmx array from every scene, fading
 * between a step's previous and next levels. While live_dmx_is_on or live_3d_is_on is set, the
 * tick sends that frame to the control_board window as WM_COPYDATA. The two button handlers start
 * control_board.exe if needed, then toggle those flags with command messages.
 */
namespace Live
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using System.Diagnostics;
	using System.IO.Ports;
	using System.Text;
	using System.Threading;
	using Multimedia.Midi;
	
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Paints the four-segment beat indicator. The segment matching beat 1 to 4 is bright red
		/// and the others are dark red; any other beat value leaves all four dark. The beat is then
		/// stored in auto_bpm_beat, where timer_dmx_Tick picks up the change.
		/// </summary>
		public static void BPM_tCallBackBPM_function(char beat, short bpm,Form1 form)
		{
			Brush brush_background,brush_dark_beat,brush_bright_beat;
			Graphics graph;
			Rectangle rectangle;
			Rectangle rect1 = new Rectangle(),rect2 = new Rectangle(),rect3 = new Rectangle(),rect4 = new Rectangle();
			brush_background = new SolidBrush(form.color_background);
			brush_dark_beat = new SolidBrush(Color.DarkRed);
			brush_bright_beat = new SolidBrush(Color.Red);
			graph = form.pictureBox_auto_bpm.CreateGraphics();
			rectangle = form.pictureBox_auto_bpm.ClientRectangle;
			// Takes 10 px of gaps (2 px above, between and below the segments) off the height and
			// shares the rest out equally, so rounding remainders go to the lower segments; for a
			// height of 53, the 43 px divide as 10, 11, 11, 11.
			rect1.Height = (rectangle.Height - 10)/4;
			rect2.Height = (rectangle.Height - (rect1.Height+10))/3;
			rect3.Height = (rectangle.Height - (rect1.Height+rect2.Height+10))/2;
			rect4.Height = rectangle.Height - (rect1.Height+rect2.Height+rect3.Height+10);
			// Each segment starts 2 px below the end of the one above, so the background shows
			// between them.
			rect1.Y = rectangle.Top + 2;
			rect2.Y = rectangle.Top+rect1.Height+4;
			rect3.Y = rectangle.Top+rect1.Height+rect2.Height+6;
			rect4.Y = rectangle.Top+rect1.Height+rect2.Height+rect3.Height+8;
			rect1.X = rectangle.Left + 2;
			rect2.X = rectangle.Left + 2;
			rect3.X = rectangle.Left + 2;
			rect4.X = rectangle.Left + 2;
			rect1.Width = rectangle.Width - 4;
			rect2.Width = rect1.Width;rect3.Width = rect1.Width;rect4.Width = rect1.Width;

			// Clearing the whole box first removes the previous beat's drawing.
			graph.FillRectangle(brush_background,rectangle.Left,rectangle.Top,rectangle.Width,rectangle.Height);
			// The char is converted by its code value, so beats 1 to 4 match only when the char
			// holds the values 1 to 4, not the digits '1' to '4'.
			int  i = Convert.ToInt32(beat);
			switch(i)
			{
				case 1:
				{
					graph.FillRectangle(brush_bright_beat,rect1.Left,rect1.Top,rect1.Width,rect1.Height);
					graph.FillRectangle(brush_dark_beat,rect2.Left,rect2.Top,rect2.Width,rect2.Height);
					graph.FillRectangle(brush_dark_beat,rect3.Left,rect3.Top,rect3.Width,rect3.Height);
					graph.FillRectangle(brush_dark_beat,rect4.Left,rect4.Top,rect4.Width,rect4.Height);
					break;
				}
				case 2:
				{
					graph.FillRectangle(brush_dark_beat,rect1.Left,rect1.Top,rect1.Width,rect1.Height);
					graph.FillRectangle(brush_bright_beat,rect2.Left,rect2.Top,rect2.Width,rect2.Height);
					graph.FillRectangle(brush_dark_beat,rect3.Left,rect3.Top,rect3.Width,rect3.Height);
					graph.FillRectangle(brush_dark_beat,rect4.Left,rect4.Top,rect4.Width,rect4.Height);
					break;
				}
				case 3:
				{
					graph.FillRectangle(brush_dark_beat,rect1.Left,rect1.Top,rect1.Width,rect1.Height);
					graph.FillRectangle(brush_dark_beat,rect2.Left,rect2.Top,rect2.Width,rect2.Height);
					graph.FillRectangle(brush_bright_beat,rect3.Left,rect3.Top,rect3.Width,rect3.Height);
					graph.FillRectangle(brush_dark_beat,rect4.Left,rect4.Top,rect4.Width,rect4.Height);
					break;
				}
				case 4:
				{
					graph.FillRectangle(brush_dark_beat,rect1.Left,rect1.Top,rect1.Width,rect1.Height);
					graph.FillRectangle(brush_dark_beat,rect2.Left,rect2.Top,rect2.Width,rect2.Height);
					graph.FillRectangle(brush_dark_beat,rect3.Left,rect3.Top,rect3.Width,rect3.Height);
					graph.FillRectangle(brush_bright_beat,rect4.Left,rect4.Top,rect4.Width,rect4.Height);
					break;
				}
				default:
				{
					graph.FillRectangle(brush_dark_beat,rect1.Left,rect1.Top,rect1.Width,rect1.Height);
					graph.FillRectangle(brush_dark_beat,rect2.Left,rect2.Top,rect2.Width,rect2.Height);
					graph.FillRectangle(brush_dark_beat,rect3.Left,rect3.Top,rect3.Width,rect3.Height);
					graph.FillRectangle(brush_dark_beat,rect4.Left,rect4.Top,rect4.Width,rect4.Height);
					break;
				}
			}
			// The Graphics from CreateGraphics and the three brushes are created on each call, so
			// they are released here on each call.
			graph.Dispose();brush_background.Dispose();brush_dark_beat.Dispose();brush_bright_beat.Dispose();
			form.auto_bpm_beat = beat;
		}
		
		/// <summary>
		/// Draws a seven-bar spectrum view with peak markers from an unmanaged array of twelve
		/// BPM_sStat records and counts each call that gets past the flag check in test_bpm_freq.
		/// </summary>
		public static void BPM_tCallBAckSPECTR_function(IntPtr SpectralDatas,IntPtr st,Form1 form)
		{
			int i;
			Rectangle rect;
			Brush brush_background,brush_light,brush_dark;
			int left,width_bar;
			int bar_width;
			int[] bar =new int[7];
			BPM_sStat[] sstat = new BPM_sStat[12];
			
			// Nothing is drawn or counted unless exit_CallBAckSPECTR is true.
			if(!form.exit_CallBAckSPECTR)
			{
				return;
			}
			// The records lie back to back at st, so the pointer advances by the marshalled size
			// of one record each time; the caller must supply at least twelve of them.
			for(i=0;i<12;i++)
			{
				sstat[i] = (BPM_sStat)Marshal.PtrToStructure(st,typeof(BPM_sStat));
				st = (IntPtr)((long)st + Marshal.SizeOf(sstat[0])); 
			}
			rect = form.pictureBox_auto_bpm_graph.ClientRectangle;
			// The seven bars get equal whole-pixel slots, and the leftover width is split to
			// centre them; for a width of 100 the slots are 14 px with 2 px left over, so the
			// first bar starts at Left + 2.
			width_bar = rect.Width/7;
			left = rect.Left + 1 + (rect.Width - (width_bar * 7))/2;
			// Taking 2 px off each slot leaves a gap between neighbouring bars.
			bar_width = width_bar - 2;
			// Only seven of the twelve records are shown; bar i draws record bar[i].
			bar[0] = 0;
			bar[1] = 1;
			bar[2] = 2;
			bar[3] = 5;
			bar[4] = 9;
			bar[5] = 10;
			bar[6] = 11;
			try
			{
				brush_background = new SolidBrush(form.color_background);
				// form.graph must already be a Graphics object for this picture box; this callback
				// draws with it but never disposes it.
				form.graph.FillRectangle(brush_background,rect.Left,rect.Top,rect.Width,rect.Height);
				brush_background.Dispose();
				for(i=0;i<7;i++)
				{
					int sample,max_sample,x;
					// A value of 600 maps to the full box height, and the product is formed in
					// long so a large value times the height cannot overflow int. For a height of
					// 120, a sample of 300 gives 60 px.
					sample = (int)((long)sstat[bar[i]].sample * rect.Height / 600);
					max_sample = (int)((long)sstat[bar[i]].maxsample * rect.Height / 600);
					x = left + i * width_bar;
					// Each bar is boosted by a quarter per position, so bar 0 keeps its height and
					// bar 4 doubles; 60 px at i = 2 becomes 60 + 30 = 90 px.
					sample += i * sample / 4;
					max_sample += i * max_sample / 4;
					// The boost can push a bar past the box, so it is clamped to the height.
					if(sample > rect.Height )
					{
						sample = rect.Height;
					}
					brush_light = new SolidBrush(Color.LightBlue);
					brush_dark = new SolidBrush(Color.Blue);
					// Bars grow upward from the bottom edge.
					form.graph.FillRectangle(brush_light,x,rect.Top+rect.Height-sample,bar_width,sample);
					if(max_sample > rect.Height )
					{
						max_sample = rect.Height;
					}
					// The 2 px peak line is drawn only when the peak rises above one twentieth of
					// the height, so near-silent bands show no marker.
					if(max_sample > rect.Height/20 )
					{
						form.graph.FillRectangle(brush_dark,x,rect.Top+rect.Height-max_sample,bar_width,2);
					}
					brush_light.Dispose();brush_dark.Dispose();
				}
			}
			catch(System.Exception)
			{
				// Drawing errors are dropped so the counter and flag below are still updated.
				;
			}
			form.test_bpm_freq++;
			form.exit_CallBAckSPECTR = true;
		}
		
		/// <summary>
		/// Toggles live DMX output in control_board, launching control_board.exe first when no
		/// process of that name is running.
		/// </summary>
		private void button_dmx_Click(object sender, System.EventArgs e)
		{
			if(!CheckProcess("control_board"))
			{
				Process p=new Process();
				p.StartInfo.FileName="control_board.exe";
				p.StartInfo.UseShellExecute=false;
				p.StartInfo.WindowStyle=ProcessWindowStyle.Normal;
				try
				{
					p.Start();
					// The 3 s pause gives the new process time to create its window before
					// FindWindow looks for it.
					Thread.Sleep(3000);
				}
				catch (System.ComponentModel.Win32Exception e1)
				{
					// A failed launch is only reported; the handler goes on and returns at the
					// FindWindow check if no window exists.
					MessageBox.Show(e1.Message,Messages.problem[lang],MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
			IntPtr	ptrWnd=IntPtr.Zero;
			COPYDATASTRUCT cds=new COPYDATASTRUCT();
			byte[] byDatas;
			string name;
			unsafe
			{
				name="user screen";
				// Commands reach control_board only through its window, so without one the button
				// and flag stay unchanged.
				ptrWnd=FindWindow(CLASSNAME_DLG,"control_board");
				if(ptrWnd==IntPtr.Zero)
				{
					return;
				}
				if(!live_dmx_is_on)
				{
					// Command 6 is sent when switching on and 7 when switching off; both carry the
					// null-terminated name "user screen" in code page 1252.
					cds.dwData=6;
					byDatas = System.Text.Encoding.GetEncoding(1252).GetBytes(name+"\0");	
					cds.cbData=byDatas.Length;
					// fixed pins the byte array so its address stays valid while SendMessage,
					// which returns only after the receiver has handled WM_COPYDATA, reads it.
					fixed(byte* dataptr = &byDatas[0])
					{
						cds.lpData = (IntPtr)dataptr;
						SendMessage(ptrWnd,WM_COPYDATA,0,ref cds);
					}
					// live_dmx_is_on is what makes timer_dmx_Tick start or stop sending frames.
					button_dmx.BackgroundImage = global::Live.Properties.Resources.dmx_out_on;
					live_dmx_is_on = true;
				}
				else
				{
					cds.dwData=7;	
					byDatas = System.Text.Encoding.GetEncoding(1252).GetBytes(name+"\0");	
					cds.cbData=byDatas.Length;
					fixed(byte* dataptr2 = &byDatas[0])
					{
						cds.lpData = (IntPtr)dataptr2;
						SendMessage(ptrWnd,WM_COPYDATA,0,ref cds);
					}
					button_dmx.BackgroundImage = global::Live.Properties.Resources.dmx_out_off;
					live_dmx_is_on = false;
				}
			}
		}
		
		/// <summary>
		/// Toggles the 3D view in control_board the same way as the DMX button, using
		/// live_3d_is_on.
		/// </summary>
		private void button_3d_Click(object sender, System.EventArgs e)
		{
			if(!CheckProcess("control_board"))
			{
				Process p=new Process();
				p.StartInfo.FileName="control_board.exe";
				p.StartInfo.UseShellExecute=false;
				p.StartInfo.WindowStyle=ProcessWindowStyle.Normal;
				try
				{
					p.Start();
					Thread.Sleep(3000);
				}
				catch (System.ComponentModel.Win32Exception e1)
				{
					MessageBox.Show(e1.Message,Messages.problem[lang],MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
			IntPtr ptrWnd=IntPtr.Zero;
			COPYDATASTRUCT cds = new COPYDATASTRUCT();
			byte[] byDatas;
			string name;
			unsafe
			{
				name="user screen";
				ptrWnd=FindWindow(CLASSNAME_DLG,"control_board");
				if(ptrWnd==IntPtr.Zero)
				{
					return;
				}
				if(!live_3d_is_on)
				{
					byDatas = System.Text.Encoding.GetEncoding(1252).GetBytes(name+"\0");	
					cds.cbData=byDatas.Length;
					fixed(byte* dataptr = &byDatas[0])
					{
						cds.lpData = (IntPtr)dataptr;
						// Switching on takes two commands on the same pinned payload: OPEN_3D
						// first, then command 8 after a 200 ms pause.
						cds.dwData=OPEN_3D;
						SendMessage(ptrWnd,WM_COPYDATA,0,ref cds);
						System.Threading.Thread.Sleep(200);
						cds.dwData=8;
						SendMessage(ptrWnd,WM_COPYDATA,0,ref cds);
					}
					button_3d.BackgroundImage = global::Live.Properties.Resources._3D_on;
					live_3d_is_on = true;
				}
				else
				{
					// Command 9 is sent when switching off.
					cds.dwData=9;	
					byDatas = System.Text.Encoding.GetEncoding(1252).GetBytes(name+"\0");	
					cds.cbData=byDatas.Length;
					fixed(byte* dataptr2 = &byDatas[0])
					{
						cds.lpData = (IntPtr)dataptr2;
						SendMessage(ptrWnd,WM_COPYDATA,0,ref cds);
					}
					button_3d.BackgroundImage = global::Live.Properties.Resources._3D_off;
					live_3d_is_on = false;
				}
			}
		}
		
		// Bezier
		long Bezier_Bezier3(long p1,long p2,long p3,long p4,float t)
		{
			// Evaluates a cubic Bezier with control values p1 to p4 at t from 0 to 1 and truncates
			// to long; t = 0 gives p1 and t = 1 gives p4. With 0, 0, 100, 100 at t = 0.5: 37.5 +
			// 12.5 = 50.
			return ((long)((Math.Pow(1f-t,3))*p1 + 3*t*Math.Pow(1f-t,2)*p2 + 3f*Math.Pow(t,2)*(1f-t)*p3 + Math.Pow(t,3)*p4));
		}
		
		/// <summary>
		/// Returns the point at step t of Steps on a curve from (x2, y2) to (x3, y3). The inner
		/// control points are offset by a quarter of the difference between the neighbouring
		/// points, so the tangent at each end matches that of the adjacent segment and consecutive
		/// segments join without a kink.
		/// </summary>
		void Bezier_Point(long x1,long y1,long x2,long y2,long x3,long y3,long x4,long y4,float t,float Steps, ref long X, ref long Y)
		{
			// Long division truncates toward zero; with x1 = 0 and x3 = 10, point_2x is x2 + 2.
			long point_2x = x2 + (x3 - x1)/4;
			long point_2y = y2 + (y3 - y1)/4;
			long point_3x = x3 - (x4 - x2)/4;
			long point_3y = y3 - (y4 - y2)/4;
			
			// compute output
			X = Bezier_Bezier3(x2,point_2x,point_3x,x3,t/Steps);
			Y = Bezier_Bezier3(y2,point_2y,point_3y,y3,t/Steps);
		}
		
		/// <summary>
		/// Runs each tick to compute all 1024 channel levels from every scene and, when output is
		/// on, send them to control_board. While frozen it returns at once, so scene counters do
		/// not advance and no frame is sent.
		/// </summary>
		private void timer_dmx_Tick(object sender, System.EventArgs e)
		{
			int i,j;
			int k,l;
			int m;
			byte[] save_dmx;
			byte saved_level;
			if(frozen)
			{
				return;
			}
			// Channels form the outer loop, so for each channel the scenes apply in index order
			// and a later scene that sets the channel overwrites an earlier one.
			for(j=0;j<1024;j++)
			{
				dmx[j] = 0;
				for(i=0;i<nb_scenes;i++)
				{
					int number_of_steps;
					// Step timing is updated only while j is 0, so it runs once per scene per tick
					// before that scene's first level is computed.
					if(j == 0)
					{
						// The speed is re-read from the scene's button every tick, so changes on
						// the button take effect at once.
						scene[i].speed = struct_tabpage[scene[i].page].struct_button[scene[i].button].speed;
						switch(scene[i].speed)
						{
							// Speed -1 follows the automatic BPM. A new beat sets the counter to
							// the step's end so the step advances below. Without one the counter
							// is held one tick short of the end, so the step waits for the next
							// beat.
							case -1:
							{
								if(previous_auto_bpm_beat != auto_bpm_beat)
								{
									scene[i].counter = scene[i].step[scene[i].counter_step].length_modified;
								}
								else
								{
									if(scene[i].counter >= scene[i].step[scene[i].counter_step].length_modified)
									{
										scene[i].counter = scene[i].step[scene[i].counter_step].length_modified-1;
									}
								}
								break;
							}
							// Speed -2 does the same for the manual BPM beat.
							case -2:
							{
								if(previous_manual_bpm_beat != manual_bpm_beat)
								{
									scene[i].counter = scene[i].step[scene[i].counter_step].length_modified;
								}
								else
								{
									if(scene[i].counter >= scene[i].step[scene[i].counter_step].length_modified)
									{
										scene[i].counter = scene[i].step[scene[i].counter_step].length_modified-1;
									}
								}
								break;
							}
							default:
							{
								// Otherwise speed is a percentage: the step lasts 100 * length /
								// speed ticks, at least 1. Length 50 at speed 200 lasts 25 ticks;
								// at speed 100 it lasts 50. Only the current step's
								// length_modified is recalculated.
								scene[i].step[scene[i].counter_step].length_modified = 100 * scene[i].step[scene[i].counter_step].length / scene[i].speed;
								if(scene[i].step[scene[i].counter_step].length_modified < 1)
								{
									scene[i].step[scene[i].counter_step].length_modified = 1;
								}
								break;
							}
						}
						number_of_steps = scene[i].number_of_steps;
						// Preset mode holds the scene on the step selected on the button instead
						// of sequencing through its steps.
						if(struct_tabpage[scene[i].page].struct_button[scene[i].button].preset)
						{
							number_of_steps = struct_tabpage[scene[i].page].struct_button[scene[i].button].selected_preset+1;
							m=0;
							// When the selected step changes on a scene that is already running,
							// the old step's levels become the fade start, and m records that a
							// change happened.
							if(scene[i].is_already_on && scene[i].counter_step != struct_tabpage[scene[i].page].struct_button[scene[i].button].selected_preset)
							{
								scene[i].step[scene[i].counter_step].level.CopyTo(scene[i].dmx_previous,0);
								m=1;
							}
							scene[i].is_already_on = true;
							scene[i].counter_step = struct_tabpage[scene[i].page].struct_button[scene[i].button].selected_preset;
							// After a preset change the counter restarts at 0 to fade into the new
							// step; otherwise it is set back to the step's length so the step does
							// not restart.
							if(scene[i].counter >= scene[i].step[scene[i].counter_step].length_modified)
							{
								if(m != 0)
								{
									scene[i].counter = 0;
								}
								else
								{
									scene[i].counter = scene[i].step[scene[i].counter_step].length_modified;
								}
							}
						}
						else
						{
							// When the current step has run its length, its levels are saved
							// before counter_step moves on, because they become the start of the
							// fade into the next step.
							if(scene[i].counter >= scene[i].step[scene[i].counter_step].length_modified)
							{
								save_dmx = new byte[1024];
								scene[i].step[scene[i].counter_step].level.CopyTo(save_dmx,0);
								scene[i].counter_step++;
								// Wrapping to step 0 ends a pass: a no-loop button is switched off
								// and removed, and a page in random or sequential mode starts its
								// next button.
								if(scene[i].counter_step >= number_of_steps)
								{
									scene[i].counter_step=0;
									if(struct_tabpage[scene[i].page].struct_button[scene[i].button].no_loop)
									{
										struct_tabpage[scene[i].page].struct_button[scene[i].button].on = false;
										remove_button(struct_tabpage[scene[i].page].struct_button[scene[i].button].name);
										refresh_button_for_all_boards(scene[i].page,scene[i].button);
									}
									if(struct_tabpage[scene[i].page].random)
									{
										play_random_button(scene[i].page,scene[i].button,true);
									}
									if(struct_tabpage[scene[i].page].sequential)
									{
										play_sequential_button(scene[i].page,scene[i].button,true);
									}
								}
								// The new step fades from the finished step's levels, starting
								// from a counter of 0.
								save_dmx.CopyTo(scene[i].dmx_previous,0);
								scene[i].counter=0;
							}
						}
						// The counter advances before any level is computed, so the first tick of
						// a step already uses counter 1.
						scene[i].counter++;
					}
					// A level of exactly 1 leaves the channel to other scenes: this scene writes
					// nothing to dmx for it, and its dmx_next entry stays 0.
					scene[i].dmx_next[j] = 0;
					if(scene[i].step[scene[i].counter_step].level[j] != 1)  // 1 for dynamic effect
					{
						scene[i].dmx_next[j] = scene[i].step[scene[i].counter_step].level[j];
						// The step's fade mode for this channel chooses how the level moves from
						// dmx_previous to dmx_next over the step's length.
						switch(scene[i].step[scene[i].counter_step].fade[j])
						{
							// Mode 0 jumps straight to the target level.
							case 0:
							{
								dmx[j] = scene[i].dmx_next[j];
								break;
							}
							case 1:
							case 2:
							{
								try
								{
									// Linear fade: previous + counter * (next - previous) /
									// length. From 200 to 0 over 50 ticks at counter 10, k = -40;
									// cast to byte it is 216, and 200 + 216 wraps to 160 in the
									// default unchecked context, which equals 200 - 40.
									k = (scene[i].counter * (scene[i].dmx_next[j]-scene[i].dmx_previous[j])) / scene[i].step[scene[i].counter_step].length_modified;
									dmx[j] = scene[i].dmx_previous[j];
									dmx[j] += (byte)k;

									// Channel numbers in struct_16bits are 1-based, hence the -1.
									// When j is a fine channel, coarse and fine are faded together
									// as coarse * 256 + fine and split back, so the coarse byte
									// moves in step with the fine one.
									for(m=0;m<nb_struct_16bits;m++)
									{
										if(struct_16bits[m].pan_fine-1 == j)
										{
											// From coarse 10, fine 0 (2560) to coarse 12, fine 0
											// (3072), counter 25 of 50 gives 2816, written as
											// coarse 11, fine 0. The coarse byte written here
											// holds only if its own channel, processed later with
											// a level other than 1, does not overwrite it.
											k = (scene[i].counter * (scene[i].dmx_next[struct_16bits[m].pan-1]*256+scene[i].dmx_next[j] - scene[i].dmx_previous[struct_16bits[m].pan-1]*256-scene[i].dmx_previous[j])) / scene[i].step[scene[i].counter_step].length_modified;
											k += scene[i].dmx_previous[struct_16bits[m].pan-1]*256+scene[i].dmx_previous[j];
											l = k/256;
											dmx[j] = (byte)(k-(l*256));
											dmx[struct_16bits[m].pan-1] = (byte)l;
										}
										if(struct_16bits[m].tilt_fine-1 == j)
										{
											k = (scene[i].counter * (scene[i].dmx_next[struct_16bits[m].tilt-1]*256+scene[i].dmx_next[j] - scene[i].dmx_previous[struct_16bits[m].tilt-1]*256-scene[i].dmx_previous[j])) / scene[i].step[scene[i].counter_step].length_modified;
											k += scene[i].dmx_previous[struct_16bits[m].tilt-1]*256+scene[i].dmx_previous[j];
											l = k/256;
											dmx[j] = (byte)(k-(l*256));
											dmx[struct_16bits[m].tilt-1] = (byte)l;
										}
									}
								}
								catch (System.Exception e10)
								{
							
									// Any exception in the fade, such as a zero step length, is
									// shown with the step index and length instead of ending the
									// tick.
									MessageBox.Show(e10+" Problem: step length = 0 (FADE) length="+scene[i].step[scene[i].counter_step].length_modified+" step="+scene[i].counter_step);
								}
								break;
							}

						// CLOCKWISE first applies the linear fade, then, for 16-bit fixtures,
						// replaces pan and tilt with quarter-sine and quarter-cosine curves so the
						// head moves along a bent path instead of a straight line.
						case CLOCKWISE:
							{
								try
								{
									k = (scene[i].counter * (scene[i].dmx_next[j]-scene[i].dmx_previous[j])) / scene[i].step[scene[i].counter_step].length_modified;
									dmx[j] = scene[i].dmx_previous[j];
									dmx[j] += (byte)k;
									for(m=0;m<nb_struct_16bits;m++)
									{
										if(struct_16bits[m].tilt-1 == j)
										{
											// tempo is step progress scaled to 0..1000; at the
											// midpoint both the sine and the cosine term give
											// about 707.
											int tempo = 1000*scene[i].counter/scene[i].step[scene[i].counter_step].length_modified;
											// When pan and tilt move the same way, tilt eases in
											// with the cosine curve and pan eases out with the
											// sine curve; otherwise the curves swap. Either way
											// the path bends in the same rotational sense
											// whichever way the head travels.
											if((scene[i].dmx_previous[struct_16bits[m].pan-1] < scene[i].dmx_next[struct_16bits[m].pan-1] &&
												scene[i].dmx_previous[j] < scene[i].dmx_next[j]) ||
											   (scene[i].dmx_previous[struct_16bits[m].pan-1] > scene[i].dmx_next[struct_16bits[m].pan-1] &&
												scene[i].dmx_previous[j] > scene[i].dmx_next[j]))
											{
												k = (int)(1000 * Math.Cos(Math.PI/2 * (double)tempo/1000));  // *1000 for usage of int
												k = k  * (scene[i].dmx_next[j]-scene[i].dmx_previous[j]) / 1000;
												// The byte casts wrap a negative k, but the result
												// modulo 256 still equals next - k.
												dmx[j] = (byte)(scene[i].dmx_next[j]-(byte)k);
												
												k = (int)(1000 * Math.Sin(Math.PI/2 * (double)tempo/1000));
												k = k  * (scene[i].dmx_next[struct_16bits[m].pan-1]-scene[i].dmx_previous[struct_16bits[m].pan-1]) / 1000;
												dmx[struct_16bits[m].pan-1] = (byte)(scene[i].dmx_previous[struct_16bits[m].pan-1] + (byte)k);
											}
											else
											{
												k = (int)(1000 * Math.Sin(Math.PI/2 * (double)tempo/1000));
												k = k  * (scene[i].dmx_next[j]-scene[i].dmx_previous[j]) / 1000;
												dmx[j] = (byte)(scene[i].dmx_previous[j] + (byte)k);
												
												k = (int)(1000 * Math.Cos(Math.PI/2 * (double)tempo/1000));
												k = k  * (scene[i].dmx_next[struct_16bits[m].pan-1]-scene[i].dmx_previous[struct_16bits[m].pan-1]) / 1000;
												dmx[struct_16bits[m].pan-1] = (byte)(scene[i].dmx_next[struct_16bits[m].pan-1]-(byte)k);
											}
										}
										// When j is the fine tilt channel, the same curves are
										// recomputed on the combined 16-bit pan and tilt values,
										// and the coarse bytes are rewritten from that result.
										if(struct_16bits[m].tilt_fine-1 == j)
										{
											int tempo = 1000*scene[i].counter/scene[i].step[scene[i].counter_step].length_modified;
											if(scene[i].dmx_previous[struct_16bits[m].pan-1] < scene[i].dmx_next[struct_16bits[m].pan-1] && scene[i].dmx_previous[struct_16bits[m].tilt-1] < scene[i].dmx_next[struct_16bits[m].tilt-1] ||
												scene[i].dmx_previous[struct_16bits[m].pan-1] > scene[i].dmx_next[struct_16bits[m].pan-1] && scene[i].dmx_previous[struct_16bits[m].tilt-1] > scene[i].dmx_next[struct_16bits[m].tilt-1])
											{
												k = (int)(1000 * Math.Cos(Math.PI/2 * (double)tempo/1000));
												k = k  * ((scene[i].dmx_next[struct_16bits[m].tilt-1]*256+scene[i].dmx_next[j]) - (scene[i].dmx_previous[struct_16bits[m].tilt-1]*256+scene[i].dmx_previous[j])) / 1000;
												// The cosine branch counts back from the target, so
												// it gives the previous 16-bit value at tempo 0 and
												// the next one at tempo 1000.
												k = (scene[i].dmx_next[struct_16bits[m].tilt-1]*256+scene[i].dmx_next[j]) - k;
												l = k/256;
												dmx[j] = (byte)(k-(l*256));
												dmx[struct_16bits[m].tilt-1] = (byte)l;
												
												k = (int)(1000 * Math.Sin(Math.PI/2 * (double)tempo/1000));
												k = k  * ((scene[i].dmx_next[struct_16bits[m].pan-1]*256+scene[i].dmx_next[struct_16bits[m].pan_fine-1]) - (scene[i].dmx_previous[struct_16bits[m].pan-1]*256+scene[i].dmx_previous[struct_16bits[m].pan_fine-1])) / 1000;
												k = scene[i].dmx_previous[struct_16bits[m].pan-1]*256+scene[i].dmx_previous[struct_16bits[m].pan_fine-1] + k;
												l = k/256;
												dmx[struct_16bits[m].pan_fine-1] = (byte)(k-(l*256));
												dmx[struct_16bits[m].pan-1] = (byte)l;
											}
											else
											{
												k = (int)(1000 * Math.Sin(Math.PI/2 * (double)tempo/1000));
												k = k  * ((scene[i].dmx_next[struct_16bits[m].tilt-1]*256+scene[i].dmx_next[j]) - (scene[i].dmx_previous[struct_16bits[m].tilt-1]*256+scene[i].dmx_previous[j])) / 1000;
												k = scene[i].dmx_previous[struct_16bits[m].tilt-1]*256+scene[i].dmx_previous[j] + k;
												l = k/256;
												dmx[j] = (byte)(k-(l*256));
												dmx[struct_16bits[m].tilt-1] = (byte)l;
												
												k = (int)(1000 * Math.Cos(Math.PI/2 * (double)tempo/1000));
												k = k  * ((scene[i].dmx_next[struct_16bits[m].pan-1]*256+scene[i].dmx_next[struct_16bits[m].pan_fine-1]) - (scene[i].dmx_previous[struct_16bits[m].pan-1]*256+scene[i].dmx_previous[struct_16bits[m].pan_fine-1])) / 1000;
												k = (scene[i].dmx_next[struct_16bits[m].pan-1]*256+scene[i].dmx_next[struct_16bits[m].pan_fine-1]) - k;
												l = k/256;
												dmx[struct_16bits[m].pan_fine-1] = (byte)(k-(l*256));
												dmx[struct_16bits[m].pan-1] = (byte)l;
											}
										}
									}
								}
								catch (System.Exception)
								{
									// Any exception in the curve math is reported as a zero step
									// length.
									MessageBox.Show("Problem: step length = 0 (CLOCKWISE)");
								}
								break;
							}
							// CLOCKWISEX uses the same curves with sine and cosine exchanged in
							// each branch, so the path bends the opposite way from CLOCKWISE.
							case CLOCKWISEX:
							{
								try
								{
									k = (scene[i].counter * (scene[i].dmx_next[j]-scene[i].dmx_previous[j])) / scene[i].step[scene[i].counter_step].length_modified;
									dmx[j] = scene[i].dmx_previous[j];
									dmx[j] += (byte)k;
									for(m=0;m<nb_struct_16bits;m++)
									{
										if(struct_16bits[m].tilt-1 == j)
										{
											int tempo = 1000*scene[i].counter/scene[i].step[scene[i].counter_step].length_modified;
											if((scene[i].dmx_previous[struct_16bits[m].pan-1] < scene[i].dmx_next[struct_16bits[m].pan-1] &&
												scene[i].dmx_previous[j] < scene[i].dmx_next[j]) ||
											   (scene[i].dmx_previous[struct_16bits[m].pan-1] > scene[i].dmx_next[struct_16bits[m].pan-1] &&
												scene[i].dmx_previous[j] > scene[i].dmx_next[j]))
											{
												k = (int)(1000 * Math.Sin(Math.PI/2 * (double)tempo/1000));
												k = k  * (scene[i].dmx_next[j]-scene[i].dmx_previous[j]) / 1000;
												dmx[j] = (byte)(scene[i].dmx_previous[j] + (byte)k);
												
												k = (int)(1000 * Math.Cos(Math.PI/2 * (double)tempo/1000));
												k = k  * (scene[i].dmx_next[struct_16bits[m].pan-1]-scene[i].dmx_previous[struct_16bits[m].pan-1]) / 1000;
												dmx[struct_16bits[m].pan-1] = (byte)(scene[i].dmx_next[struct_16bits[m].pan-1]-(byte)k);
											}
											else
											{
												k = (int)(1000 * Math.Cos(Math.PI/2 * (double)tempo/1000));
												k = k  * (scene[i].dmx_next[j]-scene[i].dmx_previous[j]) / 1000;
												dmx[j] = (byte)(scene[i].dmx_next[j]-(byte)k);
												
												k = (int)(1000 * Math.Sin(Math.PI/2 * (double)tempo/1000));
												k = k  * (scene[i].dmx_next[struct_16bits[m].pan-1]-scene[i].dmx_previous[struct_16bits[m].pan-1]) / 1000;
												dmx[struct_16bits[m].pan-1] = (byte)(scene[i].dmx_previous[struct_16bits[m].pan-1] + (byte)k);
											}
										}
										if(struct_16bits[m].tilt_fine-1 == j)
										{
											int tempo = 1000*scene[i].counter/scene[i].step[scene[i].counter_step].length_modified;
											if(scene[i].dmx_previous[struct_16bits[m].pan-1] < scene[i].dmx_next[struct_16bits[m].pan-1] && scene[i].dmx_previous[struct_16bits[m].tilt-1] < scene[i].dmx_next[struct_16bits[m].tilt-1] ||
												scene[i].dmx_previous[struct_16bits[m].pan-1] > scene[i].dmx_next[struct_16bits[m].pan-1] && scene[i].dmx_previous[struct_16bits[m].tilt-1] > scene[i].dmx_next[struct_16bits[m].tilt-1])
											{
												k = (int)(1000 * Math.Sin(Math.PI/2 * (double)tempo/1000));
												k = k  * ((scene[i].dmx_next[struct_16bits[m].tilt-1]*256+scene[i].dmx_next[j]) - (scene[i].dmx_previous[struct_16bits[m].tilt-1]*256+scene[i].dmx_previous[j])) / 1000;
												k = scene[i].dmx_previous[struct_16bits[m].tilt-1]*256+scene[i].dmx_previous[j] + k;
												l = k/256;
												dmx[j] = (byte)(k-(l*256));
												dmx[struct_16bits[m].tilt-1] = (byte)l;
												
												k = (int)(1000 * Math.Cos(Math.PI/2 * (double)tempo/1000));
												k = k  * ((scene[i].dmx_next[struct_16bits[m].pan-1]*256+scene[i].dmx_next[struct_16bits[m].pan_fine-1]) - (scene[i].dmx_previous[struct_16bits[m].pan-1]*256+scene[i].dmx_previous[struct_16bits[m].pan_fine-1])) / 1000;
												k = (scene[i].dmx_next[struct_16bits[m].pan-1]*256+scene[i].dmx_next[struct_16bits[m].pan_fine-1]) - k;
												l = k/256;
												dmx[struct_16bits[m].pan_fine-1] = (byte)(k-(l*256));
												dmx[struct_16bits[m].pan-1] = (byte)l;
											}
											else
											{
												k = (int)(1000 * Math.Cos(Math.PI/2 * (double)tempo/1000));
												k = k  * ((scene[i].dmx_next[struct_16bits[m].tilt-1]*256+scene[i].dmx_next[j]) - (scene[i].dmx_previous[struct_16bits[m].tilt-1]*256+scene[i].dmx_previous[j])) / 1000;
												k = (scene[i].dmx_next[struct_16bits[m].tilt-1]*256+scene[i].dmx_next[j]) - k;
												l = k/256;
												dmx[j] = (byte)(k-(l*256));
												dmx[struct_16bits[m].tilt-1] = (byte)l;
												
												k = (int)(1000 * Math.Sin(Math.PI/2 * (double)tempo/1000));
												k = k  * ((scene[i].dmx_next[struct_16bits[m].pan-1]*256+scene[i].dmx_next[struct_16bits[m].pan_fine-1]) - (scene[i].dmx_previous[struct_16bits[m].pan-1]*256+scene[i].dmx_previous[struct_16bits[m].pan_fine-1])) / 1000;
												k = scene[i].dmx_previous[struct_16bits[m].pan-1]*256+scene[i].dmx_previous[struct_16bits[m].pan_fine-1] + k;
												l = k/256;
												dmx[struct_16bits[m].pan_fine-1] = (byte)(k-(l*256));
												dmx[struct_16bits[m].pan-1] = (byte)l;
											}
										}
									}
								}
								catch (System.Exception)
								{
									MessageBox.Show("Problem: step length = 0 (CLOCKWISEX)");
								}
								break;
							}
						}
					}
				}
			}
			// Saving the beats after all scenes are processed lets the next tick see whether a
			// beat arrived in between.
			previous_auto_bpm_beat = auto_bpm_beat;
			previous_manual_bpm_beat = manual_bpm_beat;
			if(live_dmx_is_on || live_3d_is_on)
			{
				IntPtr	ptrWnd=IntPtr.Zero;
				string name="user screen";
				HARDWARE_STRUCT	st_hardware;
				COPYDATASTRUCT	cds=new COPYDATASTRUCT();
				byte[]	byDatas;
				st_hardware.name = new byte[PROGRAM_NAME_LENGTH];
				st_hardware.dmx = new byte[1024];
				ptrWnd=FindWindow(CLASSNAME_DLG,"control_board");
				if(ptrWnd!=IntPtr.Zero)
				{
					// The levels are copied, so the swaps below change only the frame sent and not
					// dmx.
					dmx.CopyTo(st_hardware.dmx,0);
					// Exchanges channel m with channel m + 40 for the first PROGRAM_NAME_LENGTH
					// channels when the level at m + PROGRAM_NAME_LENGTH exceeds m * 4 +
					// PROGRAM_NAME_LENGTH.
					for(m=0;m<PROGRAM_NAME_LENGTH;m++)
					{
						if(st_hardware.dmx[m+PROGRAM_NAME_LENGTH] > m*4+PROGRAM_NAME_LENGTH)
						{
							saved_level = st_hardware.dmx[m];
							st_hardware.dmx[m] = st_hardware.dmx[m+40];
							st_hardware.dmx[m+40] = saved_level;
						}
					}
					// Exchanges channels 100 to 119 with channels 140 to 159 under a similar test
					// against m * 2 + 5.
					for(m=100;m<120;m++)
					{
						if(st_hardware.dmx[m+PROGRAM_NAME_LENGTH] > m*2+5)
						{
							saved_level = st_hardware.dmx[m];
							st_hardware.dmx[m] = st_hardware.dmx[m+40];
							st_hardware.dmx[m+40] = saved_level;
						}
					}
					byDatas = System.Text.Encoding.GetEncoding(1252).GetBytes(name+"\0");
					// The name becomes the 12 encoded bytes of "user screen" plus its terminator,
					// replacing the buffer allocated above.
					st_hardware.name = byDatas;
					// Command 1 carries a frame of levels.
					cds.dwData=1;
					// The 1044-byte block holds the name at offset 0 and the 1024 levels at offset
					// PROGRAM_NAME_LENGTH, so that offset must be at most 20 for the copy to fit.
					byte[] all=new byte[1044];
					st_hardware.name.CopyTo(all,0);
					st_hardware.dmx.CopyTo(all,PROGRAM_NAME_LENGTH);
					unsafe
					{
						// The block is pinned only for the SendMessage call, which returns after
						// control_board has handled the message.
						fixed(byte* dataptr = &all[0])
						{
							cds.lpData = (IntPtr)dataptr;
							cds.cbData = 1044;
							SendMessage(ptrWnd,WM_COPYDATA,0,ref cds);	
						}
					}
				}
			}
		}
	}
}
