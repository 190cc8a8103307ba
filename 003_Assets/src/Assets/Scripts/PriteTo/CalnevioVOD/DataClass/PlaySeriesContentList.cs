/*
 * Holds the episode list of a series. SeriesContentList wraps msg, a string code and a list of
 * Everyepisode items, each describing one episode with its names, posters, playback addresses,
 * credits and ordering.
 */
using System.Collections.Generic;

namespace PriteTo.StanderMobile.Data
{
    public class SeriesContentList
    {
        public string msg;
        public string code;
        public List<Everyepisode> data;
        public SeriesContentList()
        {

        }
    }
    public class Everyepisode
    {
        public Everyepisode()
        { 
        }
        public string brief { get; set; }
        public string broadcast2Address { get; set; }
        public string broadcast4Address { get; set; }
        public string broadcast8Address { get; set; }
        public int category { get; set; }
        public string cnName { get; set; }
        public string contentNumber { get; set; }
        public int contentType { get; set; }
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// currentNumber is a string while sort is an int, so numeric ordering is simplest on sort;
        /// sorting on currentNumber compares text and puts "10" before "2".
        /// </summary>
        public string currentNumber { get; set; }
        public string director { get; set; }
        public string dramaSeriesLevelNum { get; set; }
        public string duration { get; set; }
        public string enName { get; set; }
        public string firstLetter { get; set; }
        public string fullSpell { get; set; }
        public string highlight { get; set; }
        public int id { get; set; }
        public string mediaId { get; set; }
        public string performer { get; set; }
        public string posterDetailPath { get; set; }
        public string posterHomePath { get; set; }
        public string posterListPath { get; set; }
        public int resourceType { get; set; }
        public int sort { get; set; }
        /// <summary>
        /// tailLength and titleLength are kept as strings and need parsing before use as numbers.
        /// </summary>
        public string tailLength { get; set; }
        public string titleLength { get; set; }
        public System.DateTime updateTime { get; set; }
        public int videoType { get; set; }
        public string vodId { get; set; }
    }
}
