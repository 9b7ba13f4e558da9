/*
 * Defines the contract a media-player plugin implements and the data types that pass through it:
 * playback state, progress, artwork and poster details. Plugin settings live in a config.xml
 * inside the plugin folder. getSettingsFromFile reads each setting element into a
 * MediaPlayerSetting and returns them sorted by settingOrder, and saveSettingsToFile writes a list
 * back by matching on settingname. PosterDisplayObject can be filled from a TmdbMovie, making
 * further TMDb calls for the US certification and a trailer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Media.Imaging;
using WatTmdb.V3;
using System.Threading.Tasks;

namespace MediaPlayerInterface
{
    /// <summary>
    /// The interface is nested in this class, so outside the namespace it is named
    /// MediaPlayerInterface.MediaPlayerInterface.IMediaPlayerInterface; the class has no other
    /// members.
    /// </summary>
    public class MediaPlayerInterface
    {
        public interface IMediaPlayerInterface
        {
            MediaPlayerSettings getSettings();
            bool isActive();
            bool getlistfromlibrary();
            void setPluginConfigLocation(string configRootPath);
            Task<playerProgress> getPlayerProgress();
            Task<string> getConnectedHostProperties();
            bool InitInterface();
            bool isMediaPlaying();
            List<string> getPosterLibrary();
            PosterDisplayObject getNowPlaying();
            playbackStatus getPlaybackStatus();
            MediaArtwork getNowPlayingArtwork();
            event EventHandler PlaybackStarted;
            event EventHandler PlaybackStopped;
            event EventHandler<EventArgs> AddToLog;
            event EventHandler mediaPlayerConnectionStatusChanged;
            void startListening();
            void stopListening();
            void loadSettings();
            void executeCommand(string command, string[] args);
        }
    }



    public enum playbackStatus
    {
        playing,
        paused,
        stopped
    }

    /// <summary>
    /// One named plugin option as stored in config.xml. The strings start empty rather than null;
    /// saveSettingsToFile calls ToString on four of them, so none may be null when saving.
    /// </summary>
    public class MediaPlayerSetting
    {
 
        /// <summary>
        /// Sort key for getSettingsFromFile; it stays 0 when the file has no settingorder child or
        /// its text is not a number.
        /// </summary>
        public int settingOrder;

        public string datatype = "";
        public string settingName = "";
        public string settingData = "";
        public string settingDescription = "";
        /// <summary>
        /// Filled from each settingoption child in file order; saveSettingsToFile does not write
        /// these back.
        /// </summary>
        public List<string> settingOptions = new List<String>();
    }

    public class MediaArtwork
    {
        public Image fanartImage;
        public Image posterImage;
        public Image discImage;
        public Image logoImage;
    }

    public class MediaPlayerSettings
    {
        public String pluginName = "";
        public String fileLocation = "";
        public List<MediaPlayerSetting> settingsList = new List<MediaPlayerSetting>();


        public MediaPlayerSettings()
        {
            pluginName = "";
            fileLocation = "";
            settingsList = new List<MediaPlayerSetting>();
        }

        private MediaPlayerSettings(String name, String filelocation, List<MediaPlayerSetting> settings)
        {
            pluginName = name;
            fileLocation = filelocation;
            settingsList = settings;
        }

        /// <summary>
        /// Returns an empty list when the folder has no config.xml. Otherwise each child of the
        /// settings root named exactly "setting" becomes one MediaPlayerSetting. Its children are
        /// matched by lower-cased name, so SettingName and settingname both fill settingName, and
        /// unknown children are ignored.
        /// </summary>
        public static List<MediaPlayerSetting> getSettingsFromFile(String pluginFolder)
        {
            List<MediaPlayerSetting> ms = new List<MediaPlayerSetting>();

            string path = Path.Combine(pluginFolder, "config.xml");
            if (File.Exists(path))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Resolution of external resources is turned off, so DTDs or entities referenced
                // from the file are not fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlNode root = xmlDoc.SelectSingleNode("settings");

                foreach (XmlNode settingNode in root)
                {
                    if (settingNode.Name == "setting")
                    {
                        MediaPlayerSetting mSetting = new MediaPlayerSetting();
                        foreach (XmlNode xn in settingNode.ChildNodes)
                        {
                            // The try is per child. A settingorder text such as "abc" makes
                            // Convert.ToInt32 throw, and a message is written to the console.
                            // settingOrder then stays 0, and the remaining children of the same
                            // setting are still read.
                            try
                            {
                                switch (xn.Name.ToLower())
                                {
                                    case "datatype":
                                        mSetting.datatype = xn.InnerText;
                                        break;
                                    case "settingname":
                                        mSetting.settingName = xn.InnerText;
                                        break;
                                    case "settingdata":
                                        mSetting.settingData = xn.InnerText;
                                        break;
                                    case "settingorder":
                                        mSetting.settingOrder = Convert.ToInt32(xn.InnerText);
                                        break;
                                    case "settingdescription":
                                        mSetting.settingDescription = xn.InnerText;
                                        break;
                                    case "settingoption":
                                        mSetting.settingOptions.Add(xn.InnerText);
                                        break;
                                }
                            }
                            catch (Exception)
                            {
                                Console.WriteLine("Error loading setting data for " + xn.Name);
                            }
                        }
                        ms.Add(mSetting);
                    }
                }
            }

            // OrderBy is a stable sort, so settings with equal settingOrder keep file order;
            // orders 2, 0, 1 come back as 0, 1, 2.
            ms = ms.OrderBy(o => o.settingOrder).ToList();

            return ms;
        }


        /// <summary>
        /// Updates config.xml in place and returns true only after Save succeeds. When the file is
        /// missing, nothing is created and false is returned. Any exception is written to the
        /// console and also yields false.
        /// </summary>
        public static bool saveSettingsToFile(List<MediaPlayerSetting> settings, String pluginFolder)
        {
            bool save = false;
            #region save settings into xml
            try
            {
                string path = Path.Combine(pluginFolder, "config.xml");
                if (File.Exists(path))// make sure it exists
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(path);

                    XmlNode root = xmlDoc.SelectSingleNode("settings");
                    // ChildNodes is a live list, so an element appended for one entry is visible
                    // to later entries in the same call. A name repeated in the input therefore
                    // updates that new element instead of adding a second one.
                    XmlNodeList nodeList = root.ChildNodes;

                    foreach (MediaPlayerSetting setting in settings)
                    {
                        bool saved = false;

                        // Every child with a matching settingname is updated, not only the first.
                        // Only datatype, settingdata and settingdescription are rewritten, so an
                        // existing element keeps its settingorder and settingoption values from
                        // the file. Each child must have a settingname element, and a matched one
                        // must have all three rewritten children, or the InnerText access throws
                        // and the whole save returns false.
                        foreach (XmlNode n in nodeList)
                        {
                            string sName = n.SelectSingleNode("settingname").InnerText;
                            if (sName == setting.settingName)
                            {
                                n.SelectSingleNode("datatype").InnerText = setting.datatype.ToString();
                                n.SelectSingleNode("settingdata").InnerText = setting.settingData.ToString();
                                n.SelectSingleNode("settingdescription").InnerText = setting.settingDescription.ToString();
                                saved = true;
                            }
                        }

                        // A new element gets datatype, settingname, settingdescription,
                        // settingdata and settingorder children but no settingoption children, and
                        // is appended after the existing ones.
                        if (!saved) // make a new xml node and append it.
                        {
                            // it's a new node!
                            XmlNode newNode = xmlDoc.CreateNode(XmlNodeType.Element, "setting", null);

                            XmlNode dataType = xmlDoc.CreateNode(XmlNodeType.Element, "datatype", null);
                            dataType.InnerText = setting.datatype.ToString();
                            newNode.AppendChild(dataType);

                            XmlNode settingName = xmlDoc.CreateNode(XmlNodeType.Element, "settingname", null);
                            settingName.InnerText = setting.settingName.ToString();
                            newNode.AppendChild(settingName);

                            XmlNode settingDescription = xmlDoc.CreateNode(XmlNodeType.Element, "settingdescription", null);
                            settingDescription.InnerText = setting.settingDescription.ToString();
                            newNode.AppendChild(settingDescription);

                            XmlNode settingData = xmlDoc.CreateNode(XmlNodeType.Element, "settingdata", null);
                            settingData.InnerText = setting.settingData.ToString();
                            newNode.AppendChild(settingData);

                            XmlNode settingOrder = xmlDoc.CreateNode(XmlNodeType.Element, "settingorder", null);
                            settingOrder.InnerText = setting.settingOrder.ToString();
                            newNode.AppendChild(settingOrder);

                            // AND FINALLY ADD THE NEW NODE TO THE NODE UP
                            root.AppendChild(newNode);
                        }
                    }
                    xmlDoc.Save(path);
                    save = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error saving plugin config: " + ex.Message);
            }
            #endregion
            return save;
        }
    }

    public class connectionStatusEventArgs : EventArgs
    {
        public System.Net.IPAddress ipAddress { get; set; }
        public bool isConnected { get; set; }
        public String connectedHostProperties { get; set; }
    }


    /// <summary>
    /// The constructor leaves timeRemaining and duration null, so they must be set separately.
    /// </summary>
    public class playerProgress
    {
        public String finishTime { get; set; }

        public String startTime { get; set; }

        public double progress { get; set; }

        public string time { get; set; }

        public string timeRemaining { get; set; }

        public string duration { get; set; }

        public string file { get; set; }

        public playerProgress(double Progress, String StartTime, String FinishTime, string Time, string File)
        {
            progress = Progress;
            startTime = StartTime;
            finishTime = FinishTime;
            time = Time;
            file = File;
        }

        /// <summary>
        /// Compares all seven properties with ==, strings by value and progress as an exact double.
        /// Two objects whose timeRemaining and duration are both still null compare equal on those
        /// fields. A null argument throws.
        /// </summary>
        public Boolean equals(playerProgress p)
        {

            return p.file == this.file
                && p.progress == this.progress
                && p.time == this.time
                && p.startTime == this.startTime
                && p.finishTime == this.finishTime
                && p.timeRemaining == this.timeRemaining
                && p.duration == this.duration;
        }

    }


    public enum PosterDisplayHeader
    {
        nowPlaying,
        comingSoon,
        welcome

    }

    public enum PosterDisplayMediaType
    {
        movie,
        audio,
        video,
        movie3d,
        game,
        other

    }
    public enum PosterDisplayTrailerType
    {
        local,
        youTube,
        none
    }

    /// <summary>
    /// The parameterless constructor sets nothing, leaving strings null and numbers zero; the
    /// TmdbMovie constructor fills the movie fields.
    /// </summary>
    public class PosterDisplayObject : IDisposable
    {
        public PosterDisplayHeader header { get; set; }
        public PosterDisplayMediaType type { get; set; }
        public BitmapImage poster { get; set; }
        public BitmapImage fanartImage { get; set; }
        public PosterDisplayTrailerType trailerType { get; set; }
        public String filename { get; set; }
        public String title { get; set; }
        public String tagline { get; set; }
        public String mpaaRating { get; set; }
        public Double aspectRatio { get; set; }
        public string studio { get; set; }
        public string audioCodec { get; set; }
        public int audioChanels { get; set; }
        public string videoCodec { get; set; }
        public double totalTime { get; set; }
        public string runtime { get; set; }
        public int year { get; set; }
        public DateTime released { get; set; }
        public string trailerURL { get; set; }
        public string resolution { get; set; }
        public string imdbid { get; set; }
        public string thumbnail { get; set; }
        public string genre { get; set; }
        public string plot { get; set; }
        public string plotOutline { get; set; }
        public string motionPosterPath { get; set; }
        public string discImage { get; set; }
        public string background { get; set; }
        public string logo { get; set; }
        public string banner { get; set; }
        public Boolean ShowMotionPoster { get; set; }
        public string RTcriticRating { get; set; }
        public string RTaudienceRating { get; set; }
        public string RTcriticScore { get; set; }
        public string RTaudienceScore { get; set; }
        public double userRating { get; set; }

        /// <summary>
        /// Each instance creates its own TMDb client for English results, which the TmdbMovie
        /// constructor uses for the release and trailer lookups.
        /// </summary>
        Tmdb tmdb = new Tmdb("YOUR_TMDB_API_KEY", "en");

        public PosterDisplayObject()
        {
        }


        /// <summary>
        /// Copies fields from an already-fetched TmdbMovie and makes two more TMDb calls by
        /// movie.id. Everything runs under one try, so the first exception stops the sequence.
        /// Fields assigned before it keep their values, later ones stay at their defaults, and the
        /// failure is only written to the console.
        /// </summary>
        public PosterDisplayObject(TmdbMovie movie)
        {
            type = PosterDisplayMediaType.movie;
            header = PosterDisplayHeader.comingSoon;
            if (poster != null)
            {
                poster.CacheOption = BitmapCacheOption.None;
            }
            if (fanartImage != null)
            {
                fanartImage.CacheOption = BitmapCacheOption.None;
            }

            try
            {
                // A null title, tagline, IMDb id or poster path becomes an empty string. The
                // codec, aspect and resolution fields get fixed empty or zero values rather than
                // being read from the movie.
                this.title = movie.title == null ? "" : movie.title;
                this.tagline = movie.tagline == null ? "" : movie.tagline;
                this.aspectRatio = 0.0;
                this.audioCodec = "";
                this.audioChanels = 0;
                this.videoCodec = "";
                totalTime = (double)movie.runtime;
                this.motionPosterPath = "";
                this.ShowMotionPoster = false;
                this.resolution = "0";
                this.imdbid = movie.imdb_id == null ? "" : movie.imdb_id;
                this.thumbnail = movie.poster_path == null ? "" : movie.poster_path;

                DateTimeConverter conv = new DateTimeConverter();
                this.mpaaRating = "";

                // The certification lookup has its own empty catch, so a failed release query
                // leaves mpaaRating empty and the trailer lookup still runs.
                try
                {
                    // Get mpaa Rating
                    var releases = tmdb.GetMovieReleases(movie.id);
                    if (releases != null)
                    {
                        // Every country is checked, so if several entries have code US, the last
                        // one's certification is kept.
                        foreach (ReleaseCountry country in releases.countries)
                        {
                            if (country.iso_3166_1 == "US")
                            {
                                this.mpaaRating = country.certification;
                            }
                        }
                    }
                }
                catch
                {
                }

                // Get trailer
                var trailerslist = tmdb.GetMovieTrailers(movie.id, "en");

                // Only the first YouTube trailer's source is kept; with none, trailerURL stays
                // null.
                if (trailerslist.youtube.Count > 0)
                {
                    this.trailerURL = trailerslist.youtube[0].source;
                }

                if (movie.production_companies.Count > 0)
                {
                    // Studio is the first production company's name in lower case; genre below is
                    // likewise only the first genre.
                    this.studio = movie.production_companies[0].name.ToLower();
                
                }

                if(movie.genres.Count > 0)
                {
                    this.genre = movie.genres[0].name;
                }

                // The release date string is parsed by a DateTimeConverter and only the year is
                // kept, so "2012-05-04" gives 2012.
                if (movie.release_date != null)
                {
                    this.year = ((DateTime)conv.ConvertFromString(movie.release_date)).Year;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("There was an error in the posterDisplayObject/tmdbmovie Constructor. -" + ex.Message);
            }
        }


        public void Dispose()
        {

        }
    }
}
