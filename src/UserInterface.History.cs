/*
 * Fills the history table with the release notes that are newer than the firmware now in a device.
 * FillHistoryTable first picks one release-history class by looking for known order numbers in the
 * device's product string. For several product families it then also compares the four bytes of
 * bslInfo_Save.HWSWkey against stored keys. It walks the chosen history's Revision, Date and Fixes
 * collections together, and each revision above the installed firmware becomes one
 * CurrentUsedHistory row, in German or English depending on IsEnglish. The key comparisons read
 * bslInfo_Save, so it must hold the current device's key when this runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.AddIn;
using System.AddIn.Pipeline;
using System.Timers;
using System.Collections.Generic;
using System.Windows.Forms;


using System.Security.Permissions;
using System.Security.Policy;
using Microsoft.Win32;

namespace UpdateTool
{
	/// <summary>
	/// Interaktionslogik für UserInterface.xaml
	/// </summary>
	public partial class UserInterface : System.Windows.Controls.UserControl
	{
		#region UserCode


		/// <summary>
		/// Picks the release history for the connected device and binds its newer entries to the
		/// history control. The product tests run from top to bottom, and the first one that
		/// matches decides the branch. If no product test matches, ItemsSource is never assigned
		/// and the table keeps whatever it showed before. The same happens in a family that checks
		/// HWSWkey when the key matches none of the listed ones.
		/// </summary>
		private void FillHistoryTable(double FirmwareInDevice, double FirmwareFromHexFile, Knx.Ets.Sdk.Project.Device device)
		{


			// Any exception in the selection or in a loop lands in the empty catch. Examples are a
			// HWSWkey with fewer than four bytes, or a Date or Fixes collection shorter than
			// Revision. ItemsSource is set only after a loop has finished, so a failure partway
			// through never binds a partial list.
			try
			{


				// Index shared by the parallel collections. It advances once per revision, whether
				// or not that revision is kept, so Date[i] and Fixes[i] stay aligned with r. It is
				// declared once here because at most one loop runs per call, and that loop always
				// starts at 0.
				int i = 0;


				// Contains compares ordinally and is case-sensitive, so an order number only
				// matches when it appears exactly as written. For this LED controller family the
				// product string alone is not enough: the HWSWkey read from the device decides
				// between the R3x, R4x and R5x histories below.
				if (device.Product.ToString().Contains("AKD-0224V.02") || device.Product.ToString().Contains("AKD-0324V.02") || device.Product.ToString().Contains("AKD-0424V.02") || device.Product.ToString().Contains("AKD-0424R.02") || device.Product.ToString().Contains("AKD-0424R2.02"))
				{
					// Each group in parentheses is a full four-byte match against one stored key,
					// and any one matching group selects the R3x history. All four bytes must be
					// equal, so a key that differs only in HWSWkey[3] fails here and falls through
					// to the R4x test.
					if (
							(bslInfo_Save.HWSWkey[0] == LED_2fach_UP_R3x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_2fach_UP_R3x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_2fach_UP_R3x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_2fach_UP_R3x_HWSWKey[3])
						 || (bslInfo_Save.HWSWkey[0] == LED_3fach_UP_R3x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_3fach_UP_R3x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_3fach_UP_R3x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_3fach_UP_R3x_HWSWKey[3])
						 || (bslInfo_Save.HWSWkey[0] == LED_4fach_UP_R3x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_UP_R3x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_UP_R3x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_UP_R3x_HWSWKey[3])
						 || (bslInfo_Save.HWSWkey[0] == LED_4fach_REG_R3x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_REG_R3x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_REG_R3x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_REG_R3x_HWSWKey[3]) )


					{
						// Revision, Date, Fixes_DE and Fixes_ENG are read by position below, so
						// their entries must line up index by index for a row to pair the right
						// date and text with its revision.
						History_LED_Controller_R3x releases = new History_LED_Controller_R3x();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						// Worked example: with Revision {10, 11, 12} and FirmwareInDevice 11, i
						// runs 0, 1, 2. Only index 2 passes the test, giving one row with Revision
						// 12, Date[2] and the fixes text at index 2.
						foreach (int r in releases.Revision)
						{
							// r is an int compared with a double, so it is widened first. With a
							// firmware value of 11.5, revision 12 is kept and 11 is dropped. Equal
							// values are excluded, so the release already installed never appears
							// in the table.
							if (r > FirmwareInDevice)
							{
								// IsEnglish only decides which fixes text goes into the row;
								// revision and date come from the same index in both cases.
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							// This must stay outside the if. Inside it, the index would stop
							// advancing for skipped revisions, and every later row would take its
							// Date and Fixes from the wrong position.
							i++;
						}


						// A freshly built list replaces the binding on every call, so entries
						// never pile up across devices. Rows appear in the order of releases.Revision.
						// If no revision is newer than the installed firmware, an empty list is
						// bound and the table is cleared.
						history.ItemsSource = newerReleases;

					}
					else if (   (bslInfo_Save.HWSWkey[0] == LED_2fach_UP_R4x_5326_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_2fach_UP_R4x_5326_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_2fach_UP_R4x_5326_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_2fach_UP_R4x_5326_HWSWKey[3])
					 || (bslInfo_Save.HWSWkey[0] == LED_3fach_UP_R4x_5326_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_3fach_UP_R4x_5326_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_3fach_UP_R4x_5326_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_3fach_UP_R4x_5326_HWSWKey[3])
					 || (bslInfo_Save.HWSWkey[0] == LED_4fach_UP_R4x_5326_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_UP_R4x_5326_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_UP_R4x_5326_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_UP_R4x_5326_HWSWKey[3])
					 || (bslInfo_Save.HWSWkey[0] == LED_4fach_REG_R4x_5326_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_REG_R4x_5326_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_REG_R4x_5326_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_REG_R4x_5326_HWSWKey[3])

					 || (bslInfo_Save.HWSWkey[0] == LED_2fach_UP_R4x_5328_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_2fach_UP_R4x_5328_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_2fach_UP_R4x_5328_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_2fach_UP_R4x_5328_HWSWKey[3])
					 || (bslInfo_Save.HWSWkey[0] == LED_3fach_UP_R4x_5328_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_3fach_UP_R4x_5328_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_3fach_UP_R4x_5328_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_3fach_UP_R4x_5328_HWSWKey[3])
					 || (bslInfo_Save.HWSWkey[0] == LED_4fach_UP_R4x_5328_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_UP_R4x_5328_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_UP_R4x_5328_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_UP_R4x_5328_HWSWKey[3])
					 || (bslInfo_Save.HWSWkey[0] == LED_4fach_REG_R4x_5328_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_REG_R4x_5328_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_REG_R4x_5328_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_REG_R4x_5328_HWSWKey[3])
				   )
					{
						// The R4x history serves eight keys in one OR chain: the four 5326
						// variants and the four 5328 variants.
						History_LED_Controller_R4x releases = new History_LED_Controller_R4x();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						// The same filter and index rule as in the R3x loop, applied to the R4x
						// history.
						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}
						// Reached only for an R4x key; an LED controller whose key matched the R3x
						// chain never gets here.
						history.ItemsSource = newerReleases;
					}
					else if (  (bslInfo_Save.HWSWkey[0] == LED_2fach_UP_R5x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_2fach_UP_R5x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_2fach_UP_R5x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_2fach_UP_R5x_HWSWKey[3])
						 || (bslInfo_Save.HWSWkey[0] == LED_3fach_UP_R5x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_3fach_UP_R5x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_3fach_UP_R5x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_3fach_UP_R5x_HWSWKey[3])
						 || (bslInfo_Save.HWSWkey[0] == LED_4fach_UP_R5x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_UP_R5x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_UP_R5x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_UP_R5x_HWSWKey[3])

						 || (bslInfo_Save.HWSWkey[0] == LED_4fach_REG_R5x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_REG_R5x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_REG_R5x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_REG_R5x_HWSWKey[3])
						 || (bslInfo_Save.HWSWkey[0] == LED_4fach_REG_2A_R5x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == LED_4fach_REG_2A_R5x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == LED_4fach_REG_2A_R5x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == LED_4fach_REG_2A_R5x_HWSWKey[3])
				   )
						{

						// The R5x history covers five keys, including the REG_2A variant. If an
						// LED controller's key matches none of the three chains, no branch assigns
						// ItemsSource and the table keeps its earlier rows.
						History_LED_Controller_R5x releases = new History_LED_Controller_R5x();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}


						history.ItemsSource = newerReleases;

					}
				}
				else if (_device.Product.ToString().Contains("SCN-LOG1.02"))
				{
					// The block only runs for firmware strictly between 10 and 40. With 12 the
					// table is filled from History_Logik; with exactly 10 or 40 the block is
					// skipped and the table is not rebound.
					if (FirmwareInDevice>10 && FirmwareInDevice<40) //so soll es sein Logikmodul 1.2
					{
						History_Logik releases = new History_Logik();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i]} );
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}


						history.ItemsSource = newerReleases;
					}
				}
				else if (device.Product.ToString().Contains("SCN-SAFE.01"))
				{
					// No key check for this product: every device whose product string contains
					// this order number gets History_Safety.
					History_Safety releases = new History_Safety();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;

				}
				else if (device.Product.ToString().Contains("BE-GTL"))
				{
					// Uses History_Taster_Glastaster_Light with no key check.
					History_Taster_Glastaster_Light releases = new History_Taster_Glastaster_Light();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;

				}
				else if (device.Product.ToString().Contains("BE-TAL55") || device.Product.ToString().Contains("BE-TAL63") || device.Product.ToString().Contains("BE-TAL60"))  // Glastaster LIGHT
				{
					// Same history class as the BE-GTL branch, so these three order numbers show
					// the same release notes. The BE-GTL test runs first, so a product string
					// containing both is handled there.
					History_Taster_Glastaster_Light releases = new History_Taster_Glastaster_Light();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;

				}
				else if (device.Product.ToString().Contains("AKD-0201.02") || device.Product.ToString().Contains("AKD-0401.02"))
				{
					// && binds tighter than ||, so even without extra parentheses this reads as
					// two complete four-byte comparisons, one per key. A match on either key
					// selects History_Dimmer_230V.
					if (bslInfo_Save.HWSWkey[0] == Dimmer230V_2fach_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Dimmer230V_2fach_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Dimmer230V_2fach_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Dimmer230V_2fach_HWSWKey[3]
					  || bslInfo_Save.HWSWkey[0] == Dimmer230V_4fach_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Dimmer230V_4fach_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Dimmer230V_4fach_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Dimmer230V_4fach_HWSWKey[3])
					{
						History_Dimmer_230V releases = new History_Dimmer_230V();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}


						history.ItemsSource = newerReleases;
					}
					else if (bslInfo_Save.HWSWkey[0] == Dimmer230V_2fach_525x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Dimmer230V_2fach_525x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Dimmer230V_2fach_525x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Dimmer230V_2fach_525x_HWSWKey[3]
					  || bslInfo_Save.HWSWkey[0] == Dimmer230V_4fach_525x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Dimmer230V_4fach_525x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Dimmer230V_4fach_525x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Dimmer230V_4fach_525x_HWSWKey[3])
					{
						// The 525x keys have a separate history. A dimmer whose key matches
						// neither the plain pair nor this pair gets no new binding.
						History_Dimmer_230V_525x releases = new History_Dimmer_230V_525x();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}


						history.ItemsSource = newerReleases;
					}
				}
				else if (device.Product.ToString().Contains("SCN-P360E3.03"))
				{
					// A single order number mapped to History_Präsenzmelder_E3, with no key check.
					History_Präsenzmelder_E3 releases = new History_Präsenzmelder_E3();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}

				else if (device.Product.ToString().Contains("SCN-BWM55.02") || device.Product.ToString().Contains("SCN-BWM55.G2") || device.Product.ToString().Contains("SCN-BWM55T.02") || device.Product.ToString().Contains("SCN-BWM55T.G2") || device.Product.ToString().Contains("SCN-BWM60.02")
					|| device.Product.ToString().Contains("SCN-BWM60T.02") || device.Product.ToString().Contains("SCN-BWM63.G2") || device.Product.ToString().Contains("SCN-BWM63T.G2"))
				{
					// Eight order numbers share History_Bewegungsmelder. Matching uses substrings,
					// so any product text that contains one of them is accepted.
					History_Bewegungsmelder releases = new History_Bewegungsmelder();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}
				else if (device.Product.ToString().Contains("SCN-TFS55") || device.Product.ToString().Contains("SCN-TFS63") || device.Product.ToString().Contains("SCN-TFS60")
					 || device.Product.ToString().Contains("SCN-RTR55S") || device.Product.ToString().Contains("SCN-RTR63S") || device.Product.ToString().Contains("SCN-RTR60S") || device.Product.ToString().Contains("SCN-RTN55S") || device.Product.ToString().Contains("SCN-RTN63S") || device.Product.ToString().Contains("SCN-RTN60S") 
					|| device.Product.ToString().Contains("SCN-RTR55O") || device.Product.ToString().Contains("SCN-RTR63O") || device.Product.ToString().Contains("SCN-RTR60O"))
				{
					// Twelve order-number prefixes share History_Raumtemperaturregler. They have
					// no revision suffix, so every product string that starts with or contains one
					// of them matches, whatever follows.
					History_Raumtemperaturregler releases = new History_Raumtemperaturregler();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}
					// Assigned only for products that reached this branch. A later SCN-RTRG test
					// is never reached for them, because the else-if chain stops at the first
					// match.
					history.ItemsSource = newerReleases;
				
				}
				else if (device.Product.ToString().Contains("SCN-P360D4") || device.Product.ToString().Contains("SCN-P360K4") || device.Product.ToString().Contains("SCN-P360D3")
						|| device.Product.ToString().Contains("SCN-P360K3") || device.Product.ToString().Contains("SCN-G360D3") || device.Product.ToString().Contains("SCN-G360K3"))
				{
					// Six order-number stems route to History_Präsenzmelder. Like the branch
					// above, they are matched without a suffix.
					History_Präsenzmelder releases = new History_Präsenzmelder();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}
	
				else if (device.Product.ToString().Contains("AKI-0416.04") || device.Product.ToString().Contains("AKI-0816.04") || device.Product.ToString().Contains("AKI-1216.04"))
				{
					// Three AKI order numbers use History_Switch_Actuator_AKI, with no key check.
					History_Switch_Actuator_AKI releases = new History_Switch_Actuator_AKI();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}
				else if (device.Product.ToString().Contains("AKH-0400.03") || device.Product.ToString().Contains("AKH-0600.03") || device.Product.ToString().Contains("AKH-0800.03"))
				{
					// Like the dimmers, the heating actuators need a key check. Any of the three
					// plain keys selects History_Heizungsaktor, the three 525x keys below select
					// the 525x history, and any other key leaves the table as it was.
					if (bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0400_03_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0400_03_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0400_03_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0400_03_HWSWKey[3]
					  || bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0600_03_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0600_03_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0600_03_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0600_03_HWSWKey[3]
					  || bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0800_03_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0800_03_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0800_03_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0800_03_HWSWKey[3])
					{
						History_Heizungsaktor releases = new History_Heizungsaktor();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}


						history.ItemsSource = newerReleases;
					}
					else if (bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0400_03_525x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0400_03_525x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0400_03_525x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0400_03_525x_HWSWKey[3]
					  || bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0600_03_525x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0600_03_525x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0600_03_525x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0600_03_525x_HWSWKey[3]
					  || bslInfo_Save.HWSWkey[0] == Heizungsaktoren_AKH_0800_03_525x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Heizungsaktoren_AKH_0800_03_525x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Heizungsaktoren_AKH_0800_03_525x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Heizungsaktoren_AKH_0800_03_525x_HWSWKey[3])
					{
						// Same filter and index rule, applied to History_Heizungsaktor_525x.
						History_Heizungsaktor_525x releases = new History_Heizungsaktor_525x();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}


						history.ItemsSource = newerReleases;
					}

				}
				else if(device.Product.ToString().Contains("JAL-0410M") || device.Product.ToString().Contains("JAL-0810M"))
				{
					// Both JAL order numbers use History_JAL_M. They are matched as substrings, so
					// suffixed product names still qualify.
					History_JAL_M releases = new History_JAL_M();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}
				else if (device.Product.ToString().Contains("SCN-RTC20.02"))
				{
					// A single order number mapped to History_RTC20_02.
					History_RTC20_02 releases = new History_RTC20_02();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}
				else if (device.Product.ToString().Contains("AKU-02UP.03") || device.Product.ToString().Contains("AKU-B2UP.03") || device.Product.ToString().Contains("AKU-0416.03") || device.Product.ToString().Contains("AKU-0616.03") || device.Product.ToString().Contains("AKU-0816.03")
						 || device.Product.ToString().Contains("AKU-1616.03") || device.Product.ToString().Contains("AKU-2416.03") )
				{
					// Seven AKU order numbers share History_Universalaktor_03, with no key check.
					History_Universalaktor_03 releases = new History_Universalaktor_03();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}
				else if (device.Product.ToString().Contains("SCN-RT8REG.02"))
				{
					// A single order number mapped to History_RTR8fach_02.
					History_RTR8fach_02 releases = new History_RTR8fach_02();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}
				else if (device.Product.ToString().Contains("BE-JTA5504.01"))
				{
					// A single order number mapped to History_BE_JTA5504.
					History_BE_JTA5504 releases = new History_BE_JTA5504();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}

				else if (device.Product.ToString().Contains("SCN-CO2MGS.02"))
				{
					// A single order number mapped to History_CO2_Sensor.
					History_CO2_Sensor releases = new History_CO2_Sensor();

					List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

					foreach (int r in releases.Revision)
					{
						if (r > FirmwareInDevice)
						{
							if (IsEnglish == false)
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
							}
							else
							{
								newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
							}
						}
						i++;
					}


					history.ItemsSource = newerReleases;
				}
				else if (device.Product.ToString().Contains("SCN-RTRG"))
				{
					// For SCN-RTRG products the key separates the 5328 hardware, which has its own
					// history, from the 563x and 6433 variants tested next. This is the last
					// branch, so it only runs when no earlier product test matched.
					if (bslInfo_Save.HWSWkey[0] == Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Regler_Glas_Smart_SCN_RTRGx_5328_HWSWKey[3])   //SCN-RTRGx-05328
					{
						History_GlasRTRSmart_5328 releases = new History_GlasRTRSmart_5328();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}


						history.ItemsSource = newerReleases;
					}
					else if (bslInfo_Save.HWSWkey[0] == Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Regler_Glas_Smart_SCN_RTRGx_563x_HWSWKey[3]
					  || bslInfo_Save.HWSWkey[0] == Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey[0] && bslInfo_Save.HWSWkey[1] == Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey[1] && bslInfo_Save.HWSWkey[2] == Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey[2] && bslInfo_Save.HWSWkey[3] == Regler_Glas_Smart_SCN_RTRGx_6433_HWSWKey[3])
					{
						// The 563x and 6433 keys share History_GlasRTRSmart. Any other key leaves
						// the table unchanged.
						History_GlasRTRSmart releases = new History_GlasRTRSmart();

						List<CurrentUsedHistory> newerReleases = new List<CurrentUsedHistory>();

						foreach (int r in releases.Revision)
						{
							if (r > FirmwareInDevice)
							{
								if (IsEnglish == false)
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_DE[i] });
								}
								else
								{
									newerReleases.Add(new CurrentUsedHistory { Revision = r, Date = releases.Date[i], Fixes = releases.Fixes_ENG[i] });
								}
							}
							i++;
						}


						history.ItemsSource = newerReleases;
					}
				}
			}
			catch
			{
				// The user sees no error, and the table keeps its previous binding.
			}

		}
		#endregion UserCode
	}
}
