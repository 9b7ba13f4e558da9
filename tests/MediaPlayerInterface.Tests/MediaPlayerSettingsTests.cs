/*
 * xUnit tests that write a config.xml into a fresh temporary folder, then check what
 * MediaPlayerSettings.getSettingsFromFile reads back and how saveSettingsToFile merges a list into
 * the file. Each test gets its own folder from pluginFolder, so no test sees another's file. A
 * separate class checks that playerProgress.equals compares field values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MediaPlayerInterface.Tests
{
    public class MediaPlayerSettingsTests
    {
        /// <summary>
        /// A new GUID names the folder so each call gets its own directory under the temp path. A
        /// null configXml leaves the folder without config.xml, for the missing-file cases. The
        /// folders are never deleted.
        /// </summary>
        private static string pluginFolder(string configXml)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            if (configXml != null)
            {
                File.WriteAllText(Path.Combine(folder, "config.xml"), configXml);
            }
            return folder;
        }

        [Fact]
        public void readsEverySettingPartOrderedBySettingOrder()
        {
            // The setting with order 2 comes first in the XML, so expecting host before mode shows
            // the result is sorted by settingorder, not by file position.
            string folder = pluginFolder(
                "<settings>"
                + "<setting><datatype>list</datatype><settingname>mode</settingname><settingdata>b</settingdata>"
                + "<settingdescription>Mode</settingdescription><settingorder>2</settingorder>"
                + "<settingoption>a</settingoption><settingoption>b</settingoption></setting>"
                + "<setting><datatype>string</datatype><settingname>host</settingname><settingdata>localhost</settingdata>"
                + "<settingdescription>Host</settingdescription><settingorder>1</settingorder></setting>"
                + "</settings>");

            List<MediaPlayerSetting> settings = MediaPlayerSettings.getSettingsFromFile(folder);

            Assert.Equal(new[] { "host", "mode" }, settings.ConvertAll(s => s.settingName));
            MediaPlayerSetting mode = settings[1];
            Assert.Equal("list", mode.datatype);
            Assert.Equal("b", mode.settingData);
            Assert.Equal("Mode", mode.settingDescription);
            Assert.Equal(2, mode.settingOrder);
            // The repeated settingoption elements are expected in settingOptions in document
            // order.
            Assert.Equal(new[] { "a", "b" }, mode.settingOptions);
        }

        [Fact]
        public void readingWithoutConfigGivesNoSettings()
        {
            // A folder with no config.xml must give an empty list, not an exception.
            Assert.Empty(MediaPlayerSettings.getSettingsFromFile(pluginFolder(null)));
        }

        [Fact]
        public void settingWithNonNumericOrderIsStillRead()
        {
            // The order "first" cannot be parsed as a number; the test only checks that the
            // setting is still returned with its name and data, not which order it gets.
            string folder = pluginFolder(
                "<settings><setting><settingname>host</settingname><settingorder>first</settingorder>"
                + "<settingdata>localhost</settingdata></setting></settings>");

            MediaPlayerSetting setting = Assert.Single(MediaPlayerSettings.getSettingsFromFile(folder));
            Assert.Equal("host", setting.settingName);
            Assert.Equal("localhost", setting.settingData);
        }

        [Fact]
        public void saveUpdatesExistingSettingAndAppendsNewOne()
        {
            string folder = pluginFolder(
                "<settings><setting><datatype>string</datatype><settingname>host</settingname><settingdata>localhost</settingdata>"
                + "<settingdescription>Host</settingdescription><settingorder>1</settingorder></setting></settings>");
            // host matches the setting already in the file but sets no settingOrder, while port is
            // new.
            List<MediaPlayerSetting> settings = new List<MediaPlayerSetting>
            {
                new MediaPlayerSetting { settingName = "host", datatype = "hostname", settingData = "media-pc", settingDescription = "Player host" },
                new MediaPlayerSetting { settingName = "port", datatype = "int", settingData = "8080", settingOrder = 2 }
            };

            Assert.True(MediaPlayerSettings.saveSettingsToFile(settings, folder));

            List<MediaPlayerSetting> read = MediaPlayerSettings.getSettingsFromFile(folder);
            // Two settings means host was updated in place rather than added a second time, and
            // port was appended.
            Assert.Equal(2, read.Count);
            Assert.Equal(new[] { "host", "hostname", "media-pc", "Player host" },
                new[] { read[0].settingName, read[0].datatype, read[0].settingData, read[0].settingDescription });
            // The file's order 1 is expected to survive even though the host passed to save set no
            // order.
            Assert.Equal(1, read[0].settingOrder);
            Assert.Equal(new[] { "port", "int", "8080" }, new[] { read[1].settingName, read[1].datatype, read[1].settingData });
            Assert.Equal(2, read[1].settingOrder);

            // Saving into a file with no settings must append both, keeping their list order.
            string emptyFolder = pluginFolder("<settings></settings>");
            Assert.True(MediaPlayerSettings.saveSettingsToFile(settings, emptyFolder));
            Assert.Equal(new[] { "host", "port" }, MediaPlayerSettings.getSettingsFromFile(emptyFolder).ConvertAll(s => s.settingName));
        }

        [Fact]
        public void saveWithoutConfigFailsAndCreatesNoFile()
        {
            string folder = pluginFolder(null);
            List<MediaPlayerSetting> settings = new List<MediaPlayerSetting> { new MediaPlayerSetting { settingName = "host" } };

            // Without config.xml the save must report false and must not create the file.
            Assert.False(MediaPlayerSettings.saveSettingsToFile(settings, folder));
            Assert.False(File.Exists(Path.Combine(folder, "config.xml")));
        }
    }

    public class PlayerProgressTests
    {
        [Fact]
        public void equalsComparesTheSnapshots()
        {
            // a and b start with identical values, so equals must hold; changing only b's
            // timeRemaining must make it false, which shows timeRemaining is part of the
            // comparison.
            playerProgress a = new playerProgress(0.5, "20:00", "22:00", "01:00:00", "movie.mkv") { timeRemaining = "01:00:00", duration = "02:00:00" };
            playerProgress b = new playerProgress(0.5, "20:00", "22:00", "01:00:00", "movie.mkv") { timeRemaining = "01:00:00", duration = "02:00:00" };

            Assert.True(a.equals(b));
            b.timeRemaining = "00:59:59";
            Assert.False(a.equals(b));
        }
    }
}
