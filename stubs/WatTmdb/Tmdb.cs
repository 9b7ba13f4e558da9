// Stands in for the WatTmdb package, which no registry here serves: only the members that
// PosterDisplayObject(TmdbMovie) uses. The calls GET TMDb's API v3; the base address is read
// from the environment variable TMDB_API_URL, defaulting to https://api.themoviedb.org/3/.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace WatTmdb.V3
{
    public class Tmdb
    {
        private readonly string apiKey;

        public Tmdb(string apiKey, string language)
        {
            // language is not kept here, so only GetMovieTrailers sends one; WatTmdb keeps it as
            // the default for its requests.
            this.apiKey = apiKey;
        }

        public TmdbMovieReleases GetMovieReleases(int movieId)
        {
            return get<TmdbMovieReleases>("movie/" + movieId + "/releases?api_key=" + Uri.EscapeDataString(apiKey));
        }

        public TmdbMovieTrailers GetMovieTrailers(int movieId, string language)
        {
            return get<TmdbMovieTrailers>("movie/" + movieId + "/trailers?api_key=" + Uri.EscapeDataString(apiKey)
                + "&language=" + Uri.EscapeDataString(language));
        }

        private static T get<T>(string request)
        {
            string baseUrl = Environment.GetEnvironmentVariable("TMDB_API_URL");
            if (String.IsNullOrEmpty(baseUrl))
            {
                baseUrl = "https://api.themoviedb.org/3/";
            }
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return JsonConvert.DeserializeObject<T>(client.DownloadString(baseUrl.TrimEnd('/') + "/" + request));
            }
        }
    }

    public class TmdbMovie
    {
        public int id { get; set; }
        public string title { get; set; }
        public string tagline { get; set; }
        public int runtime { get; set; }
        public string imdb_id { get; set; }
        public string poster_path { get; set; }
        public string release_date { get; set; }
        public List<ProductionCompany> production_companies { get; set; }
        public List<MovieGenre> genres { get; set; }
    }

    public class ProductionCompany
    {
        public string name { get; set; }
    }

    public class MovieGenre
    {
        public string name { get; set; }
    }

    public class TmdbMovieReleases
    {
        public List<ReleaseCountry> countries { get; set; }
    }

    public class ReleaseCountry
    {
        public string iso_3166_1 { get; set; }
        public string certification { get; set; }
    }

    public class TmdbMovieTrailers
    {
        public List<Trailer> youtube { get; set; }
    }

    public class Trailer
    {
        public string source { get; set; }
    }
}
