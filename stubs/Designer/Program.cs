// Stand-in for the host designer program: it loads the driver, hands it a settings store read
// from a key=value file and the tag store, opens the settings panel of one group in a dialog,
// and on OK writes the settings back and prints them with their summary.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;

namespace BradeVel.Designer
{
    public static class Program
    {
        /// <summary>The driver ID of the one PLC the stand-in host edits; also its PLC code.</summary>
        public const uint DriverID = 1;

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Designer <group|MachineLANControl|MachineLANControlEnc> <settings file>");
                return 2;
            }
            Application.EnableVisualStyles();
            string group = args[0], path = args[1];
            DriverSettings settings = new DriverSettings();
            TagManager tagManager = new TagManager();
            if (File.Exists(path)) Read(path, settings, tagManager);

            Drivers.CODESYS3.DriverProperty driver = new Drivers.CODESYS3.DriverProperty();
            driver.Connect(DriverID, settings, tagManager);
            DriverControl panel = NewPanel(driver, group, settings, tagManager);
            if (panel == null)
            {
                Console.Error.WriteLine("The driver has no panel for " + group + ".");
                return 1;
            }
            panel.DoDataExchange(false);

            using (Form dialog = new Form { Text = (string)driver.GetPropertyName(DriverID) + " - " + group, StartPosition = FormStartPosition.CenterScreen })
            {
                Button ok = new Button { Text = "OK", Size = new Size(80, 25) };
                Button cancel = new Button { Text = "Cancel", Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
                dialog.ClientSize = new Size(Math.Max(panel.Width, 200) + 16, panel.Height + 56);
                panel.Location = new Point(8, 8);
                ok.Location = new Point(dialog.ClientSize.Width - 176, panel.Bottom + 12);
                cancel.Location = new Point(dialog.ClientSize.Width - 88, panel.Bottom + 12);
                dialog.Controls.AddRange(new Control[] { panel, ok, cancel });
                dialog.CancelButton = cancel;
                ok.Click += delegate
                {
                    if (panel.NeedObtainAddressName()) panel.NotifyUsingAddressName("PLC1", UsedAddresses(settings));
                    if (panel.DoDataExchange(true) == 0) dialog.DialogResult = DialogResult.OK;
                };
                if (dialog.ShowDialog() != DialogResult.OK) return 1;
            }

            Write(path, settings, tagManager);
            foreach (KeyValuePair<string, object> pair in settings.Values) Console.WriteLine("{0}={1}", pair.Key, pair.Value);
            Console.WriteLine("Summary:");
            Console.Write(Summary(driver, group, settings, tagManager));
            return 0;
        }

        /// <summary>
        /// The panel of a group from the driver's NewGUI; the node panels, which NewGUI builds only
        /// behind the host-version gate, by class name, wired as NewGUI wires them.
        /// </summary>
        public static DriverControl NewPanel(Drivers.CODESYS3.DriverProperty driver, string group, DriverSettings settings, TagManager tagManager)
        {
            Type type = typeof(Drivers.CODESYS3.DriverProperty).Assembly.GetType("BradeVel.Drivers.CODESYS3." + group);
            if (type == null) return driver.NewGUI(DriverID, group) as DriverControl;
            DriverControl panel = (DriverControl)Activator.CreateInstance(type, driver, DriverID);
            panel.TagManager = tagManager;
            panel.DriverAPIs = settings;
            panel.Group = "guimachinelan";
            return panel;
        }

        private static string Summary(Drivers.CODESYS3.DriverProperty driver, string group, DriverSettings settings, TagManager tagManager)
        {
            if (group == "guiportlan") return (string)driver.GetPropertySummary(DriverID, "[lan,summary]");
            DriverControl panel = NewPanel(driver, group, settings, tagManager);
            return panel != null ? (string)panel.GetSummary() : "";
        }

        /// <summary>The device address that the settings hold, as the addresses in use.</summary>
        private static AddressInformation[] UsedAddresses(DriverSettings settings)
        {
            string address = settings["dev,address"] as string;
            ushort model;
            if (address == null || !ushort.TryParse(settings["dev,model"] as string, out model)) return new AddressInformation[0];
            return new[] { new AddressInformation { AddressName = address, Model = model } };
        }

        /// <summary>
        /// Reads "key=value" settings, "default:key=value" defaults of the host and
        /// "tagdata,PLCCODE=BASE64" tag data.
        /// </summary>
        public static void Read(string path, DriverSettings settings, TagManager tagManager)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (split <= 0) continue;
                string key = line.Substring(0, split), value = line.Substring(split + 1);
                if (key.StartsWith("default:")) settings.Defaults[key.Substring(8)] = value;
                else if (key.StartsWith("tagdata,")) tagManager.SetTagData(uint.Parse(key.Substring(8)), Convert.FromBase64String(value));
                else settings.Values[key] = value;
            }
        }

        public static void Write(string path, DriverSettings settings, TagManager tagManager)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in settings.Values) text.AppendFormat("{0}={1}\n", pair.Key, pair.Value);
            foreach (KeyValuePair<string, object> pair in settings.Defaults) text.AppendFormat("default:{0}={1}\n", pair.Key, pair.Value);
            foreach (KeyValuePair<uint, byte[]> pair in tagManager.TagData) text.AppendFormat("tagdata,{0}={1}\n", pair.Key, Convert.ToBase64String(pair.Value));
            File.WriteAllText(path, text.ToString());
        }
    }
}
