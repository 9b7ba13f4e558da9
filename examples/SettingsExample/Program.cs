/*
 * Reads a plugin folder's settings through MediaPlayerSettings, applies any name=value arguments
 * to them, and saves only when at least one pair was given. It then reads the folder again and
 * prints each setting. A name that matches no existing setting becomes a new string setting,
 * ordered after the highest existing order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaPlayerInterface;

namespace SettingsExample
{
    public class Program
    {
        // SettingsExample <plugin folder> [name=value ...]
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: SettingsExample <plugin folder> [name=value ...]");
                return 1;
            }

            String folder = args[0];
            List<MediaPlayerSetting> settings = MediaPlayerSettings.getSettingsFromFile(folder);

            foreach (String pair in args.Skip(1))
            {
                // The split limit of 2 keeps any further '=' in the value, so "url=a=b" gives name
                // "url" and value "a=b"; a pair with no '=' gives one part and an empty value.
                String[] parts = pair.Split(new[] { '=' }, 2);
                MediaPlayerSetting setting = settings.FirstOrDefault(s => s.settingName == parts[0]);
                if (setting == null)
                {
                    setting = new MediaPlayerSetting();
                    setting.settingName = parts[0];
                    setting.datatype = "string";
                    // Existing orders 1 and 2 give 3; with no settings at all, DefaultIfEmpty(0)
                    // gives 1.
                    setting.settingOrder = settings.Select(s => s.settingOrder).DefaultIfEmpty(0).Max() + 1;
                    settings.Add(setting);
                }
                setting.settingData = parts.Length > 1 ? parts[1] : "";
            }

            if (args.Length > 1)
            {
                bool saved = MediaPlayerSettings.saveSettingsToFile(settings, folder);
                Console.WriteLine(saved ? "Settings saved." : "Settings not saved: no config.xml in " + folder);
            }

            // Reads the file again rather than printing the in-memory list, so the output shows
            // what getSettingsFromFile returns after the save attempt.
            foreach (MediaPlayerSetting setting in MediaPlayerSettings.getSettingsFromFile(folder))
            {
                Console.WriteLine(setting.settingOrder + ". " + setting.settingName + " = " + setting.settingData
                    + " (" + setting.datatype + ") " + setting.settingDescription
                    + (setting.settingOptions.Count > 0 ? " [" + String.Join(", ", setting.settingOptions) + "]" : ""));
            }
            return 0;
        }
    }
}
