/*
 * Lets the user pick a .hex firmware file in a modal open-file dialog and returns its full path,
 * or null when nothing is chosen.
 */
using System;
using Knx.Ets.Sdk;
using System.Windows.Forms;

namespace UpdateTool
{
    class FirmwareSelect
    {
        public string ReturnPath()
        {
            try
            {
                OpenFileDialog file = new OpenFileDialog();
                file.Filter = "Hex File|*.hex";
                file.Title = "Select Firmware";
                String File_Path = "";
                if (file.ShowDialog() == DialogResult.OK)
                {
                    File_Path = file.FileName;
                }
                else
                {
                    return null;
                }
                return File_Path;
            }
            catch
            {
                // Exceptions from building or showing the dialog also yield null, so callers see a
                // failure the same way as a cancel.
                return null;
            }
        }
    }
}
