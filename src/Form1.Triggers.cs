/*
 * Turns external and scheduled triggers into button on/off changes on the trigger pages:
 * WM_COPYDATA commands from other programs (timeline scenes and DMX input frames), MIDI notes and
 * the calendar timer, plus manual tap-tempo input. Most paths set struct_button[].on, call
 * add_button or remove_button with the button's name, then call refresh_button_for_all_boards so
 * every board showing that page redraws. A page's swap flag makes triggers switch off its other
 * lit buttons first. Its sequential or random flag picks a follow-up button when a non-looping
 * timeline scene ends. The shared data structures, the fixture 16-bit channel scan and several
 * menu handlers that write to the ini file live here too.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Resources;
using Microsoft.Win32;
using Multimedia.Midi;
using LoweSoftware.Tools;


namespace Live
{
	public partial class Form1 : Form
	{
		public delegate void BPM_tCallBackBPM(char beat, Int16 bpm, [MarshalAs(UnmanagedType.IUnknown)] Form1 form);
		public delegate void BPM_tCallBAckSPECTR(IntPtr SpectralDatas, IntPtr st, [MarshalAs(UnmanagedType.IUnknown)] Form1 form);

		public delegate void callback_dmx(Int32 uID, Int32 uMsg, [MarshalAs(UnmanagedType.IUnknown)] Form1 form, Int32 dw1, Int32 dw2);


		public struct HARDWARE_STRUCT
		{
   		 public Byte[] name;
    		public Byte[] dmx;
		};
    
    




		/// <summary>
		/// A C# struct without a StructLayout attribute is laid out sequentially, so field order
		/// and the U2/U4 widths fix the layout read from the native side; reordering fields or
		/// changing one width shifts every later field.
		/// </summary>
		public struct BPM_sStat
		{
			[MarshalAs(UnmanagedType.U4)]
			public uint maxsample;	//! maximum sample value (0 -> 32768 (Beat_max_sample in bpm.cpp)
			[MarshalAs(UnmanagedType.U2)]
			public ushort beat;           	//! boolean: true when a beat is detected			
			[MarshalAs(UnmanagedType.U2)]
			public ushort bpm;			//! bpm value between 60 et 160 // si = 0 alors pas de bpm encore calculé (Beat_OscSumTrame<Beat_NbiSampleParReglageBpm(44.1*10=441) au 1° appel de bpmcallback_result.
			[MarshalAs(UnmanagedType.U4)]
			public uint lastbeattime;	//! holds the time (in ms) of the last detected beat
			[MarshalAs(UnmanagedType.U4)]
			public uint samplesum;    	//! used to calculate the mean of the sample amplitude
			[MarshalAs(UnmanagedType.U4)]
			public uint samplecount; 	//! used to calculate the mean of the sample amplitude
			[MarshalAs(UnmanagedType.U2)]
			public ushort intervalledeclenchement;	//! délai déclenchement  (si = 0 alors pas d'informations de rythme)
			[MarshalAs(UnmanagedType.U4)]
			public uint bpmsum;		//! used to calculate the mean of the bpm
			[MarshalAs(UnmanagedType.U4)]
			public uint bpmcount;    	//! used to calculate the mean of the bpm
			[MarshalAs(UnmanagedType.U4)]
			public uint sample;    	//! used to calculate the mean of the bpm
			[MarshalAs(UnmanagedType.U4)]
			public uint nbsamplesincelastbeat;	//! sample count from lastbeattime
		};


		private struct STRUCT_COORD
		{
			public int board;
			public int page;
			public int button;
		}

		private struct START_SCENE
		{
			public bool exists;
			public string name;
			public int page;
			public int button;
		}

		/// <summary>
		/// Schedule read by timer_calendar_Tick: year, month and day equal to 0 match any value,
		/// hour and hour_off equal to 25 match any hour, and minute, second and their _off fields
		/// equal to 60 match any value. When year is 0, day is a weekday from 1 (Monday) to 7
		/// (Sunday) rather than a day of the month.
		/// </summary>
		public struct STRUCT_CALENDAR
		{
			public int year;
			public int month;
			public int day;
			public int hour;
			public int minute;
			public int second;
			public int hour_off;
			public int minute_off;
			public int second_off;
		}

		private struct STRUCT_BUTTON
		{
			public int line;
			public int column;
			public string name;
			public string keyboard;
			/// <summary>
			/// 1-based DMX input channel; 0 disables DMX triggering, because WndProc only looks at
			/// values above 0 and subtracts 1 to index dmx_input.
			/// </summary>
			public int dmx;
			/// <summary>
			/// 0 accepts notes on any MIDI channel; otherwise it is compared with the message's
			/// 0-based channel plus one, so 1 means the first channel.
			/// </summary>
			public int midi_channel;
			public int midi_note;
			public STRUCT_CALENDAR struct_calendar;
			/// <summary>
			/// Momentary mode: DMX and MIDI triggers keep the button on only while the input stays
			/// high or the note is held, and the calendar never switches flash buttons.
			/// </summary>
			public bool flash;
			public bool no_loop;
			public bool on;
			public bool paused;
			public int speed;
			public bool preset;
			public int number_of_steps;
			public string[] name_of_steps;
			public int selected_preset;
			public bool preset_paused;
			public int selected_preset_paused;
			public Color color;
		}

		/// <summary>
		/// The swap flag makes DMX, MIDI and calendar triggers switch off the page's other lit
		/// buttons before lighting one. Random and sequential are kept exclusive by their menu
		/// handlers, and they choose the follow-up button when a non-looping timeline scene ends.
		/// </summary>
		private struct STRUCT_TABPAGE
		{
			public string name;
			public int nb_buttons;
			public STRUCT_BUTTON[] struct_button;
			public bool swap;
			public bool random;
			public bool sequential;
		}

		/// <summary>
		/// copy_step copies level and fade into the destination's existing arrays, so both must
		/// already be allocated and at least as long as the source arrays.
		/// </summary>
		private struct STRUCT_STEP
		{
			public Byte[] level;
			public Byte[] fade;
			public int length;
			public string name;
			public int length_modified;
		}

		/// <summary>
		/// copy_scene fills only the first number_of_steps entries of step, plus dmx_next and
		/// dmx_previous, into arrays the destination must already own.
		/// </summary>
		private struct STRUCT_SCENE
		{
			public int type;
			public int number_of_steps;
			public STRUCT_STEP[] step;
			public string name;
			public int speed;
			public int counter;
			public int counter_step;
			public Byte[] dmx_next;
			public Byte[] dmx_previous;
			public int page;
			public int button;
			public bool is_already_on;
		}

		/// <summary>
		/// DMX channel numbers for one fixture's coarse and fine pan and tilt, filled by
		/// read_16bits_channels as the fixture address plus the channel's offset in its model file.
		/// </summary>
		private struct STRUCT_16BITS
		{
			public string name;
			public int pan;
			public int tilt;
			public int pan_fine;
			public int tilt_fine;
		}

		public struct STRUCT_TRIGGER
		{
			public string keyboard;
			public int dmx;
			public int midi_channel;
			public int midi_note;
			public int midi_device;
			public STRUCT_CALENDAR struct_calendar;
		};

		/// <summary>
		/// Sequential layout matching the Win32 COPYDATASTRUCT sent with WM_COPYDATA; WndProc
		/// switches on dwData and reads the payload at lpData either as an ANSI string or as raw
		/// bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct COPYDATASTRUCT
		{
 		   public Int32 dwData;
    		public Int32 cbData;
	   		public IntPtr lpData;
		};



		private void play_sequential_button(int page, int button_to_remove, bool it_is_a_scene_button)
		{
			int line = struct_tabpage[page].struct_button[button_to_remove].line;
			int column = struct_tabpage[page].struct_button[button_to_remove].column;
			int button_to_play = -1;

			//line +1
			for (int i = 0; i < struct_tabpage[page].nb_buttons; i++)
			{
				// There is no break, so if several buttons share a cell, the one with the highest
				// index wins.
				if ((struct_tabpage[page].struct_button[i].column == column) &&
					(struct_tabpage[page].struct_button[i].line == line + 1))
				{
					button_to_play = i;
				}
			}

			//column +1
			if (button_to_play < 0)
			{
				column += 1;
				line = 0;

				for (int i = 0; i < struct_tabpage[page].nb_buttons; i++)
				{
					if ((struct_tabpage[page].struct_button[i].column == column) &&
						(struct_tabpage[page].struct_button[i].line == line))
					{
						button_to_play = i;
					}
				}
			}

			//column =0
			if (button_to_play < 0)
			{
				column = 0;
				line = 0;

				for (int i = 0; i < struct_tabpage[page].nb_buttons; i++)
				{
					if ((struct_tabpage[page].struct_button[i].column == column) &&
						(struct_tabpage[page].struct_button[i].line == line))
					{
						button_to_play = i;
					}
				}
			}


			//play button to play
			if (button_to_play >= 0)
			{
				struct_tabpage[page].struct_button[button_to_play].on = true;
				add_button(struct_tabpage[page].struct_button[button_to_play].name, page, button_to_play);
				refresh_button_for_all_boards(page, button_to_play);

				// Only in this case is the finished button switched off; when false is passed, as
				// the timeline-ended handler does, button_to_remove is left as it is.
				if (it_is_a_scene_button)
				{
					struct_tabpage[page].struct_button[button_to_remove].on = false;
					remove_button(struct_tabpage[page].struct_button[button_to_remove].name);
					refresh_button_for_all_boards(page, button_to_remove);
				}
			}
		}

		/// <summary>
		/// Lights a randomly chosen button on the page, never button_to_remove itself, and does
		/// nothing on a page with one button or none.
		/// </summary>
		private void play_random_button(int page, int button_to_remove, bool it_is_a_scene_button)
		{
			//Random
			System.Random rnd = new System.Random();

			if (struct_tabpage[page].nb_buttons > 1)	// pas 1 car valeur rnd toujours = 0
			{
				int random_button = rnd.Next(struct_tabpage[page].nb_buttons);

				// Example with 5 buttons: Next(5) returns 0 to 4; if it picks the current button
				// 4, the value becomes 5, and the wrap below turns it into 0.
				if (random_button == button_to_remove)
				{
					random_button += 1;
				}

				if (random_button == struct_tabpage[page].nb_buttons)
				{
					random_button = 0;
				}

				//play button to play
				struct_tabpage[page].struct_button[random_button].on = true;
				add_button(struct_tabpage[page].struct_button[random_button].name, page, random_button);
				refresh_button_for_all_boards(page, random_button);

				if (it_is_a_scene_button)
				{
					struct_tabpage[page].struct_button[button_to_remove].on = false;
					remove_button(struct_tabpage[page].struct_button[button_to_remove].name);
					refresh_button_for_all_boards(page, button_to_remove);
				}
			}
		}

		/// <summary>
		/// Copies one step field by field; level and fade values are copied into the destination's
		/// own arrays, so the two scenes do not share them afterwards.
		/// </summary>
		private void copy_step(ref STRUCT_SCENE scene_source, int step_source, ref STRUCT_SCENE scene_destination, int step_destination)
		{
			scene_source.step[step_source].level.CopyTo(scene_destination.step[step_destination].level, 0);
			scene_source.step[step_source].fade.CopyTo(scene_destination.step[step_destination].fade, 0);
			scene_destination.step[step_destination].length = scene_source.step[step_source].length;
			scene_destination.step[step_destination].length_modified = scene_source.step[step_source].length_modified;
			scene_destination.step[step_destination].name = scene_source.step[step_source].name;
		}

		/// <summary>
		/// Copies every scene field except is_already_on, which keeps the destination's value;
		/// destination steps beyond source.number_of_steps are left untouched.
		/// </summary>
		private void copy_scene(ref STRUCT_SCENE source, ref STRUCT_SCENE destination)
		{
			destination.type = source.type;
			destination.number_of_steps = source.number_of_steps;

			for (int i = 0; i < source.number_of_steps; i++)
			{
				copy_step(ref source, i, ref destination, i);
			}
			
			destination.name = source.name;
			destination.speed = source.speed;
			destination.counter = source.counter;
			destination.counter_step = source.counter_step;
			source.dmx_next.CopyTo(destination.dmx_next, 0);
			source.dmx_previous.CopyTo(destination.dmx_previous, 0);
			destination.page = source.page;
			destination.button = source.button;
		}

		/// <summary>
		/// Rebuilds struct_16bits from the fixture ini, reading sections Fixture1, Fixture2 and so
		/// on until one has no name. For each section it opens the model's .txt file in the private
		/// fixture folder and numbers its lines containing Channel from 0. A fixture is stored only
		/// if one of those lines ends with pan, tilt, upan or utilt. Fixtures whose file cannot be
		/// read are gathered into a single error message shown after the loop.
		/// </summary>
		private void read_16bits_channels()
		{
			int i = 0;
			int j = 0;
			int k = 0;

			string name_fixture = get_string_from_ini("Fixture" + (i + 1), "name", FIXTURE_INI_FILE);

			nb_struct_16bits = 0;

			//No error sign
			bool error_sign = false;
			string warning_message = "\"";

			if (!Directory.Exists(original_path + PRIVATE_FIXTURE_FOLDER))
			{
				MessageBox.Show(Messages.no_path[lang] + " '..\\fixture\\private'", Messages.problem[lang], MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			while (name_fixture != "")
			{
				bool it_has_16_bits = false;

				int address_fixture = get_int_from_ini("Fixture" + (i + 1), "address", FIXTURE_INI_FILE);



				ArrayList file_fixture = new ArrayList();


				string model_fixture = get_string_from_ini("Fixture" + (i + 1), "model", FIXTURE_INI_FILE);

				try
				{
					StreamReader file_to_open = new StreamReader(original_path + PRIVATE_FIXTURE_FOLDER + model_fixture + ".txt");

					string file_line = null;

					while ((file_line = file_to_open.ReadLine()) != null)
					{
						if (file_line.Contains("Channel"))
						{
							//16 bits pan + pan fine
							if (file_line.EndsWith("upan"))
							{
								struct_16bits[k].pan_fine = address_fixture + j;
								it_has_16_bits = true;
							}

							//16 bits tilt + tilt fine
							else if (file_line.EndsWith("utilt"))
							{
								struct_16bits[k].tilt_fine = address_fixture + j;
								it_has_16_bits = true;
							}

								//16 bits pan
							else if (file_line.EndsWith("pan"))
							{
								// Example: with fixture address 10, the third Channel line (j = 2)
								// ending in pan stores 12.
								struct_16bits[k].pan = address_fixture + j;
								it_has_16_bits = true;
							}

								//16 bits tilt
							else if (file_line.EndsWith("tilt"))
							{
								struct_16bits[k].tilt = address_fixture + j;
								it_has_16_bits = true;
							}

							// j counts every Channel line, matched or not, so it is the channel's
							// offset within the fixture.
							j++;
						}

						file_fixture.Add(file_line);
					}

					file_to_open.Close();

					// k and nb_struct_16bits advance together, so entries 0 to nb_struct_16bits -
					// 1 hold the fixtures found in this scan.
					if (it_has_16_bits)
					{
						struct_16bits[k].name = name_fixture;
						k++;
						nb_struct_16bits++;
					}
				}
				catch
				{
					// Any failure while opening or reading the model file flags this fixture for
					// the error message, and the loop continues with the next section.
					error_sign = true;
					warning_message += " + " + model_fixture;
				}
				
				i++;
				name_fixture = get_string_from_ini("Fixture" + (i + 1), "name", FIXTURE_INI_FILE);

				j = 0;
			}

			if (error_sign)
			{
				warning_message += " \"";
				MessageBox.Show("The fixtures " + warning_message + " are missing", Messages.problem[lang], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Handles WM_COPYDATA commands selected by dwData and returns without calling base.WndProc
		/// for them; message 0x0001 is swallowed the same way, and all other messages go to
		/// base.WndProc.
		/// </summary>
		protected override void WndProc(ref Message message)
		{
			int i;
			int j;


			switch (message.Msg)
			{
				case WM_COPYDATA:
					{
						COPYDATASTRUCT cds;
						cds = (COPYDATASTRUCT)message.GetLParam(typeof(COPYDATASTRUCT));


						switch (cds.dwData)
						{
							//Set a scene in the timeline
							case TIMELINE_PLAYLIGHTSCENE:
								{
									string str = Marshal.PtrToStringAnsi(cds.lpData);


									// The payload is pipe-separated: slot, scene file path, speed
									// option, speed value, loop option. For example,
									// "3|show.tml|2|150|1" puts scene show in slot 1 at speed 150
									// with looping.
									String[] fields = (str != null) ? str.Split('|') : new String[0];
									int index;
									int speed_option;
									int loop_option;

									// Every check must pass or the message is ignored: at least
									// five fields, a path without invalid characters, numeric slot
									// and options, and a slot that, minus 2, lies inside both
									// timeline_scene and page 39's buttons.
									if ((str != null) && (str.Length > 0) && (str.Contains("|")) &&
										(fields.Length >= 5) &&
										(fields[1].IndexOfAny(Path.GetInvalidPathChars()) < 0) &&
										int.TryParse(fields[0], out index) &&
										int.TryParse(fields[2], out speed_option) &&
										int.TryParse(fields[4], out loop_option) &&
										(index - 2 >= 0) &&
										(index - 2 < timeline_scene.Length) &&
										(index - 2 < struct_tabpage[39].struct_button.Length))
									{
										string file_name = Path.GetFileNameWithoutExtension(fields[1]);

										index = index - 2;
	
										//Remove the previous scene in the timeline
										try
										{
											// The scene already in this slot is removed first; any
											// exception from that is ignored, so the new scene is
											// still installed.
											if (timeline_scene[index].Length > 0)
											{
												remove_button(timeline_scene[index]);
											}
										}
										catch
										{
										}

										timeline_scene[index] = file_name;
										
										int option;

										// Speed option 0 stores -1 and option 1 stores -2; any
										// other option takes fields[3], falling back to 100 when
										// that is not a positive number.
										switch (speed_option)
										{
											case 0:
												struct_tabpage[39].struct_button[index].speed = -1;
												break;
											case 1:
												struct_tabpage[39].struct_button[index].speed = -2;
												break;
											default:
												if (!int.TryParse(fields[3], out option) || (option <= 0))
												{
													option = 100;
												}
												struct_tabpage[39].struct_button[index].speed = option;
												break;
										}

										if (loop_option == 0)
										{
											struct_tabpage[39].struct_button[index].no_loop = true;
										}
										else
										{
											struct_tabpage[39].struct_button[index].no_loop = false;
										}

										// The page 39 button at the same slot takes the scene name
										// and is started with add_button; its on flag is not set
										// here.
										struct_tabpage[39].struct_button[index].name = timeline_scene[index];
										add_button(timeline_scene[index], 39, index);

										pictureBox_timeline.BackgroundImage = Properties.Resources.green_light;
									}
								}
								break;

							//Clear the timeline
							case 0x35: 
								{
									// Removes the scenes of slots 0 to 9 and ignores per-slot
									// exceptions; the names are left in timeline_scene.
									for (int k = 0; k < 10; k++)
									{
										try
										{
											if (timeline_scene[k].Length > 0)
											{
												remove_button(timeline_scene[k]);
											}
										}
										catch
										{
										}
									}
								}
								break;

							//Timeline ended
							case 0x38: 
								{
									pictureBox_timeline.BackgroundImage = Properties.Resources.red_light;

									// Walks every page for lit .tml buttons: looping ones are
									// restarted with add_button, and non-looping ones are stopped
									// or handed to the page's next sequential or random button.
									for (int k = 0; k < nb_pages; k++)
									{
										bool set_sequential = false;
										bool set_random = false;

										for (j = 0; j < struct_tabpage[k].nb_buttons; j++)
										{
											string extension = Path.GetExtension(struct_tabpage[k].struct_button[j].name);

											// set_sequential and set_random let each page advance
											// at most once per timeline end, even when several lit
											// buttons qualify.
											if (((extension == ".tml") &&
												(struct_tabpage[k].struct_button[j].on) &&
												(set_sequential == false) &&
												(set_random == false)))
											{
												if (struct_tabpage[k].struct_button[j].no_loop == true)
												{
													if ((struct_tabpage[k].sequential == false) &&
														(struct_tabpage[k].random == false))
													{
														remove_button(struct_tabpage[k].struct_button[j].name);
														struct_tabpage[k].struct_button[j].on = false;
														refresh_button_for_all_boards(k, j);													
													}

													if (struct_tabpage[k].sequential)
													{
														play_sequential_button(k, j, false);
														set_sequential = true;
													}

													if (struct_tabpage[k].random)
													{
														play_random_button(k, j, false);
														set_random = true;
													}
												}
												else
												{
													add_button(struct_tabpage[k].struct_button[j].name, k, j);
												}
											}			
										}
									}
								}
								break;

							//Stop a scene in the timeline
							case 0x37: 
								{
									string str = Marshal.PtrToStringAnsi(cds.lpData);
									int index;

									// A null or non-numeric payload ends the command; the slot
									// uses the same offset of 2 as the play command.
									if (!int.TryParse(str, out index))
									{
										break;
									}

									index -= 2;
									//Remove the scene in the timeline
									try
									{
										// An index outside timeline_scene throws inside the try
										// and is ignored, as is any failure while removing.
										if (timeline_scene[index].Length > 0)
										{
											remove_button(timeline_scene[index]);
											pictureBox_timeline.BackgroundImage = Properties.Resources.red_light;
										}
									}
									catch
									{
									}
								}
								break;


							case STOP3D:
								{
									button_3d.BackgroundImage = Properties.Resources._3D_off;
									live_3d_is_on = false;
								}
								break;

							case 0x01: 
								{
									button_dmx.BackgroundImage = Properties.Resources.dmx_out_off;
									live_dmx_is_on = false;
								}
								break;

							case REFRESH_FIXTURE_INI_FILE:
								{
									read_16bits_channels();
								}
								break;

							case 0x20: 
								{
									// Copies NB_CHANNELS_PER_UNIVERSE bytes from the payload into
									// dmx_input, advancing lpData one byte per step.
									for (i = 0; i < NB_CHANNELS_PER_UNIVERSE; i++)
									{
										dmx_input[i] = Marshal.ReadByte(cds.lpData);
										cds.lpData = (System.IntPtr)((long)cds.lpData + 0x1);
									}


									Int32 dmx_val;

									// Buttons react to edges, not levels: a rise is a change from
									// below 0x7F in the previous frame to 0x7F or more now, and a
									// fall is the reverse.
									for (int k = 0; k < nb_pages; k++)
									{
										for (j = 0; j < struct_tabpage[k].nb_buttons; j++)
										{

											dmx_val = struct_tabpage[k].struct_button[j].dmx;
								
											//Input
											if (dmx_val > 0)
											{
												// Example: dmx 1 reads dmx_input[0], and a value
												// going from 0x10 to 0x80 there counts as a rise.
												dmx_val -= 1;


												//FLASH BUTTON
												if (struct_tabpage[k].struct_button[j].flash)
												{
													// Flash button: a rise lights it, first switching
													// off the page's other lit buttons when swap is set;
													// a fall switches it off again.
													if ((dmx_input[dmx_val] >= 0x7F) &&
														(dmx_input_previous[dmx_val] < 0x7F) &&
														(struct_tabpage[k].struct_button[j].on == false))
													{
														//if SWAP
														if (struct_tabpage[k].swap)
														{
															for (i = 0; i < struct_tabpage[k].nb_buttons; i++)
															{
																if ((struct_tabpage[k].struct_button[i].on) && (i != j))
																{
																	struct_tabpage[k].struct_button[i].on = false;
																	remove_button(struct_tabpage[k].struct_button[i].name);
																	refresh_button_for_all_boards(k, i);
																}
															}
														}


														struct_tabpage[k].struct_button[j].on = true;
														add_button(struct_tabpage[k].struct_button[j].name, k, j);
														refresh_button_for_all_boards(k, j);
													}
											
													if ((dmx_input[dmx_val] < 0x7F) &&
														(dmx_input_previous[dmx_val] >= 0x7F) &&
														(struct_tabpage[k].struct_button[j].on == true))
													{
														struct_tabpage[k].struct_button[j].on = false;
														remove_button(struct_tabpage[k].struct_button[j].name);
														refresh_button_for_all_boards(k, j);
													}
											
												}
												//NOT FLASH
												else
												{
													// Non-flash button: each rise toggles it, and swap
													// applies only when switching on.
													if ((dmx_input[dmx_val] >= 0x7F) &&
														(dmx_input_previous[dmx_val] < 0x7F))
													{
														if (struct_tabpage[k].struct_button[j].on == false)
														{

															//if SWAP
															if (struct_tabpage[k].swap)
															{
																for (i = 0; i < struct_tabpage[k].nb_buttons; i++)
																{
																	if ((struct_tabpage[k].struct_button[i].on) && (i != j))
																	{
																		struct_tabpage[k].struct_button[i].on = false;
																		remove_button(struct_tabpage[k].struct_button[i].name);
																		refresh_button_for_all_boards(k, i);
																	}
																}
															}


															struct_tabpage[k].struct_button[j].on = true;
															add_button(struct_tabpage[k].struct_button[j].name, k, j);
															refresh_button_for_all_boards(k, j);
														}
														else
														{
															struct_tabpage[k].struct_button[j].on = false;
															remove_button(struct_tabpage[k].struct_button[j].name);
															refresh_button_for_all_boards(k, j);
														}
													}
												}
											}
										}
									}


									// Storing this frame is what makes the next comparison an edge
									// test; without it, buttons would toggle on every frame while
									// the input stayed high.
									dmx_input.CopyTo(dmx_input_previous, 0);
								}
								break;
						}
					}
					return; 

				case 0x0001:
					return;

			}
			base.WndProc(ref message);
		}

		/// <summary>
		/// Redraws the button only on boards whose tab control currently shows that page.
		/// </summary>
		private void refresh_button_for_all_boards(int page, int button)
		{
			for (int board = 0; board < nb_boards; board++)
			{
				if (tabControl_board[board].SelectedIndex == page)
				{

					STRUCT_COORD struct_coord;

					struct_coord.board = board;
					struct_coord.page = page;
					struct_coord.button = button;

					refresh_button(struct_coord);
				}
			}
		}

		/// <summary>
		/// Sets the manual tempo from the text box; for example, 120 bpm gives a 500 ms timer
		/// interval. Non-numeric, zero or negative entries throw and restore the last good value,
		/// because manual_bpm is assigned only after the interval is accepted.
		/// </summary>
		private void textBox_manual_bpm_Leave(object sender, EventArgs e)
		{
			try
			{
				int bpm = Convert.ToInt32(textBox_manual_bpm.Text);
				timer_manual_bpm.Interval = 60000 / bpm;
				manual_bpm = bpm;
				timer_manual_bpm.Start();
			}
			catch
			{
				textBox_manual_bpm.Text = manual_bpm.ToString();
			}
		}

		/// <summary>
		/// Tap tempo: the first tap stores a time, and each later tap within 2000 ms sets
		/// manual_bpm from the gap and becomes the new reference. For example, a 400 ms gap gives
		/// 60000 / 400 = 150 bpm. A gap of 2000 ms or more resets the count to 0, so the next tap
		/// starts over.
		/// </summary>
		private void button_manual_bpm_Click(object sender, EventArgs e)
		{
			if (nb_press_manual_bpm == 0)
			{
				manual_time1 = DateTime.Now;
				nb_press_manual_bpm = 1;
			}
			else if (nb_press_manual_bpm == 1)
			{
				manual_time2 = DateTime.Now;
				nb_press_manual_bpm = 2;

				TimeSpan TS = manual_time2 - manual_time1;

				int manual_timer = (int)TS.TotalMilliseconds;



				if (manual_timer < 2000)
				{
					try
					{
						// A 0 ms gap divides by zero; the error is shown and manual_bpm keeps its
						// previous value.
						manual_bpm = 60000 / manual_timer;
					}
					catch
					{
						MessageBox.Show("manual bpm time = 0", Messages.problem[lang], MessageBoxButtons.OK, MessageBoxIcon.Error);
					}

					textBox_manual_bpm.Text = manual_bpm.ToString();
					nb_press_manual_bpm = 1;
					manual_time1 = manual_time2;


					
					timer_manual_bpm.Interval = 60000 / manual_bpm;
					timer_manual_bpm.Start();
	

				}
				else
				{
					nb_press_manual_bpm = 0;
				}
			}
		}

		/// <summary>
		/// Toggles the preset key in the right-clicked button's 1-based ini section, so page 0,
		/// button 2 writes page1_button3; struct_tabpage itself is not changed before refresh_board
		/// runs.
		/// </summary>
		private void preset_ToolStripMenuItemButton_Click(object sender, EventArgs e)
		{
			int page = right_clicked_button.page;
			int button = right_clicked_button.button;

			if (right_clicked_button.button >= 0)
			{
				if (struct_tabpage[page].struct_button[button].preset == false)
				{
					set_string_from_ini("page" + (page + 1) + "_button" + (button + 1), "preset", "yes");
				}
				else
				{
					remove_key_from_ini("page" + (page + 1) + "_button" + (button + 1), "preset");
				}

				refresh_board();
			}
		}

		/// <summary>
		/// Toggles random for the focused page in memory and in the ini file; switching it on also
		/// turns sequential off, writing false rather than removing that key.
		/// </summary>
		private void random_ToolStripMenuItemPage_Click(object sender, EventArgs e)
		{
			int page = get_focused_page();

			if (page >= 0)
			{
				if (random_ToolStripMenuItemPage.Checked == true)
				{
					random_ToolStripMenuItemPage.Checked = false;
					struct_tabpage[page].random = false;

					remove_key_from_ini("page" + (page + 1), "random");
				}
				else
				{
					random_ToolStripMenuItemPage.Checked = true;
					struct_tabpage[page].random = true;
					set_string_from_ini("page" + (page + 1), "random", "yes");

					struct_tabpage[page].sequential = false;
					set_string_from_ini("page" + (page + 1), "sequential", "false");
				}
			}
		}

		/// <summary>
		/// Works like the random handler: switching sequential on turns random off, so these menus
		/// never leave a page with both flags set.
		/// </summary>
		private void sequential_ToolStripMenuItemPage_Click(object sender, EventArgs e)
		{
			int page = get_focused_page();

			if (page >= 0)
			{
				if (sequential_ToolStripMenuItemPage.Checked == true)
				{
					sequential_ToolStripMenuItemPage.Checked = false;
					struct_tabpage[page].sequential = false;

					remove_key_from_ini("page" + (page + 1), "sequential");
				}
				else
				{
					sequential_ToolStripMenuItemPage.Checked = true;
					struct_tabpage[page].sequential = true;
					set_string_from_ini("page" + (page + 1), "sequential", "yes");

					struct_tabpage[page].random = false;
					set_string_from_ini("page" + (page + 1), "random", "false");
				}
			}
		}


		/// <summary>
		/// On each tick, the on time must match year, month, day, hour, minute and second, exactly
		/// or through wildcard values, and it lights only non-flash buttons that are off. The off
		/// time is checked on any matching date, independently of the on time. Unless a seconds
		/// field is 60, a tick must fall inside that exact second.
		/// </summary>
		private void timer_calendar_Tick(object sender, EventArgs e)
		{
			DateTime dateTime_now = System.DateTime.Now;

			for (int j = 0; j < nb_pages; j++)
			{
				for (int i = 0; i < struct_tabpage[j].nb_buttons; i++)
				{
					//ON
					if ((struct_tabpage[j].struct_button[i].struct_calendar.year == dateTime_now.Year) || (struct_tabpage[j].struct_button[i].struct_calendar.year == 0))
					{
						if ((struct_tabpage[j].struct_button[i].struct_calendar.month == dateTime_now.Month) || (struct_tabpage[j].struct_button[i].struct_calendar.month == 0))
						{
							// With year 0, day is a weekday: DayOfWeek counts Sunday as 0, so (0 +
							// 6) % 7 + 1 gives 7 for Sunday and (1 + 6) % 7 + 1 gives 1 for
							// Monday.
							if ((struct_tabpage[j].struct_button[i].struct_calendar.day == (struct_tabpage[j].struct_button[i].struct_calendar.year == 0 ? ((int)dateTime_now.DayOfWeek + 6) % 7 + 1 : dateTime_now.Day)) || (struct_tabpage[j].struct_button[i].struct_calendar.day == 0))
							{
								if ((struct_tabpage[j].struct_button[i].struct_calendar.hour == dateTime_now.Hour) || (struct_tabpage[j].struct_button[i].struct_calendar.hour == 25))
								{
									if ((struct_tabpage[j].struct_button[i].struct_calendar.minute == dateTime_now.Minute) || (struct_tabpage[j].struct_button[i].struct_calendar.minute == 60))
									{
										if ((struct_tabpage[j].struct_button[i].struct_calendar.second == dateTime_now.Second) || (struct_tabpage[j].struct_button[i].struct_calendar.second == 60))
										{
											if ((struct_tabpage[j].struct_button[i].on == false) && (struct_tabpage[j].struct_button[i].flash == false))
											{
												//if SWAP
												if (struct_tabpage[j].swap)
												{
													for (int k = 0; k < struct_tabpage[j].nb_buttons; k++)
													{
														if ((struct_tabpage[j].struct_button[k].on) && (k != i))
														{
															struct_tabpage[j].struct_button[k].on = false;
															remove_button(struct_tabpage[j].struct_button[k].name);
															refresh_button_for_all_boards(j, k);
														}
													}
												}

												struct_tabpage[j].struct_button[i].on = true;
												add_button(struct_tabpage[j].struct_button[i].name, j, i);
												refresh_button_for_all_boards(j, i);
											}
										}
									}
								}

								//OFF
								if ((struct_tabpage[j].struct_button[i].struct_calendar.hour_off == dateTime_now.Hour) || (struct_tabpage[j].struct_button[i].struct_calendar.hour_off == 25))
								{
									if ((struct_tabpage[j].struct_button[i].struct_calendar.minute_off == dateTime_now.Minute) || (struct_tabpage[j].struct_button[i].struct_calendar.minute_off == 60))
									{
										if ((struct_tabpage[j].struct_button[i].struct_calendar.second_off == dateTime_now.Second) || (struct_tabpage[j].struct_button[i].struct_calendar.second_off == 60))
										{
											if ((struct_tabpage[j].struct_button[i].on == true) && (struct_tabpage[j].struct_button[i].flash == false))
											{
												struct_tabpage[j].struct_button[i].on = false;
												remove_button(struct_tabpage[j].struct_button[i].name);
												refresh_button_for_all_boards(j, i);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Applies MIDI note-on and note-off messages, told apart by the command's name, to every
		/// button on every page whose channel setting and note number match; other commands change
		/// nothing.
		/// </summary>
		private void ProcessMidiMessage(ChannelMessage message)
		{
			//Check MIDI
			int midi_channel = message.MidiChannel;

			Boolean note_on_on_channel = false;
			Boolean note_off_on_channel = false;

				if (message.Command.ToString() == "NoteOn")
				{
					note_on_on_channel = true;
				}
				if (message.Command.ToString() == "NoteOff")
				{
					note_off_on_channel = true;
				}



			//Test if MIDI trigger is OK
			if ((note_on_on_channel) || (note_off_on_channel))
			{
				try
				{
					// Every note message is echoed to the trigger form, even on channels disabled
					// below; any exception from that display is ignored.
					form_trigger_button.show_midi_message(message.Command.ToString() + "  " + (message.MidiChannel + 1).ToString() + " " + message.Data1.ToString() + " " + message.Data2.ToString());
				}
				catch
				{
				}

			}


			//If channel is disable -> out
			if (midi_channel_is_used[midi_channel] == false)
			{
				return;
			}


			if ((note_on_on_channel)  || (note_off_on_channel))
			{
				int midi_value = message.Data1;
				int midi_velocity = message.Data2;


				for (int j = 0; j < nb_pages; j++)
				{
					for (int k = 0; k < struct_tabpage[j].nb_buttons; k++)
					{
						//ChannleRangeValue
						if ((struct_tabpage[j].struct_button[k].midi_channel == 0) || (struct_tabpage[j].struct_button[k].midi_channel == midi_channel + 1))
						{
							//MIDIVALUE
							if (struct_tabpage[j].struct_button[k].midi_note == midi_value)
							{
								//if SWAP
								if (struct_tabpage[j].swap)
								{
									// Swap runs for any matching note event, including note-off
									// and quiet note-on, before the flash and toggle logic.
									for (int i = 0; i < struct_tabpage[j].nb_buttons; i++)
									{
										if (struct_tabpage[j].struct_button[i].on && i != k)
										{
											struct_tabpage[j].struct_button[i].on = false;
											remove_button(struct_tabpage[j].struct_button[i].name);
											refresh_button_for_all_boards(j, i);
										}
									}
								}


								//if FLASH
								if (struct_tabpage[j].struct_button[k].flash)
								{
									// Flash: a note-on louder than midi_on_velocity lights the
									// button, and a note-off or a note-on with velocity 0 switches
									// it off; a note-on from 1 up to midi_on_velocity does
									// nothing.
									if (note_on_on_channel && midi_velocity > midi_on_velocity && !struct_tabpage[j].struct_button[k].on)
									{

										struct_tabpage[j].struct_button[k].on = true;
										add_button(struct_tabpage[j].struct_button[k].name, j, k);
										refresh_button_for_all_boards(j, k);
									}

									if ((note_off_on_channel || (note_on_on_channel && midi_velocity == 0)) && struct_tabpage[j].struct_button[k].on)
									{
										struct_tabpage[j].struct_button[k].on = false;
										remove_button(struct_tabpage[j].struct_button[k].name);
										refresh_button_for_all_boards(j, k);
									}
								}
								//if !FLASH
								else
								{
									// Non-flash: each note-on louder than midi_on_velocity toggles
									// the button, and note-off is ignored.
									if (note_on_on_channel && midi_velocity > midi_on_velocity)
									{
										if (struct_tabpage[j].struct_button[k].on == false)
										{
											struct_tabpage[j].struct_button[k].on = true;
											add_button(struct_tabpage[j].struct_button[k].name, j, k);
											refresh_button_for_all_boards(j, k);
										}
										else
										{
											struct_tabpage[j].struct_button[k].on = false;
											remove_button(struct_tabpage[j].struct_button[k].name);
											refresh_button_for_all_boards(j, k);
										}
									}
								}

							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the options window owned by this form, placed from board 0's screen position and
		/// size minus half its own size, and loads it with the current option values.
		/// </summary>
		private void options_ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			form_options form_options = new form_options(this);
			form_options.Owner = this;
			form_options.StartPosition = FormStartPosition.Manual;

			//Possition the record window at the same position as the main window first
			form_options.Location = this.Location;

			//Then, positionit at the center of the trigger board
			Point coordinate = tabControl_board[0].Location;
			coordinate = tabControl_board[0].PointToScreen(coordinate);

			coordinate.X += tabControl_board[0].Left + tabControl_board[0].Width / 2 - form_options.Width / 2;
			coordinate.Y += tabControl_board[0].Top + tabControl_board[0].Height / 2 - form_options.Height / 2;

			form_options.Location = new Point(coordinate.X, coordinate.Y);
			form_options.current_options(maximize, disable_resizing, allow_shutdown, lock_screen, screen_password, dmx_on_at_launch, midi_on_velocity);

			form_options.Show();
		}

		private void shutdown_computer_ToolStripMenuItem_Click(object sender, EventArgs e)
		{

			if (allow_shutdown)
			{
				if (MessageBox.Show(Messages.MB_shutdown[lang], Messages.warning[lang], MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					ExitWindows.Shutdown(ExitWindows.ShutdownMethod.ShutDown);
				}
			}
		}

		private void exit_ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void help_ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Process.Start(HELP_FILE);
			}
			catch
			{

			}
		}

		/// <summary>
		/// While color_button_screen_is_on is true this handler does nothing; otherwise it opens
		/// the colour window only for a focused page with at least one button.
		/// </summary>
		private void color_ToolStripMenuItemButton_Click(object sender, EventArgs e)
		{
			if (!color_button_screen_is_on)
			{
				int page = get_focused_page();
				int nb_buttons = (page >= 0) ? struct_tabpage[page].nb_buttons : 0;


				if ((page >= 0) && (nb_buttons > 0))
				{
					form_color_button = new form_color_button(this);
					form_color_button.Owner = this;
					form_color_button.StartPosition = FormStartPosition.Manual;

					//Possition the record window at the same position as the main window first
					form_color_button.Location = this.Location;

					//Then, positionit at the center of the trigger board
					Point coordinate = tabControl_board[0].Location;
					coordinate = tabControl_board[0].PointToScreen(coordinate);

					coordinate.X += tabControl_board[0].Left + tabControl_board[0].Width / 2 - form_color_button.Width / 2;
					coordinate.Y += tabControl_board[0].Top + tabControl_board[0].Height / 2 - form_color_button.Height / 2;

					form_color_button.Location = new Point(coordinate.X, coordinate.Y);


					form_color_button.Show();

					//Tell "Color window is already on"
					color_button_screen_is_on = true;
				}
			}
		}
	}
}
