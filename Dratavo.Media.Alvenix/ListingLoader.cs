/*
 * Reads listing data from the SQLite database named by AlvenixDatabaseConfig.Instance. Query runs
 * the SQL that a FieldFilter generates and lets sqlite-net map each row onto ListingQueryResult by
 * column name. It then converts each row into a DatabaseListing. FetchListing loads one Player
 * with its related Club, League and Nation, then attaches every other row sharing its player_id as
 * OtherVersions.
 */
using System;
using System.Collections.Generic;
using Dratavo.Media.Common;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.GameDatabase.Common;
using Dratavo.Media.GameDatabase.Common.Filters;
using Dratavo.Media.GameDatabase.Common.Listings;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace Dratavo.Media.Alvenix
{
    public static class ListingLoader
    {
        /// <summary>
        /// Row shape for filter queries. Property names must match the column names the generated
        /// SQL returns, because sqlite-net fills properties by name; columns the query does not
        /// return stay null or zero.
        /// </summary>
        public class ListingQueryResult
        {
            public int id { get; set; }

            public string title1 { get; set; }

            public string column1 { get; set; }
            public string column2 { get; set; }
            public string column3 { get; set; }
            public string column4 { get; set; }

            public string color1 { get; set; }
            public string color2 { get; set; }

            public string image1 { get; set; }
            public string image2 { get; set; }
            public string image3 { get; set; }
            public string image4 { get; set; }
            public string image5 { get; set; }
            public string image6 { get; set; }
            public string image7 { get; set; }

            /// <summary>
            /// Each grouping property builds a new list on every read and keeps null entries, so
            /// positions stay fixed: Titles has one slot, Columns four, Colors two and Images
            /// seven.
            /// </summary>
            public List<string> Titles
            {
                get
                {
                    var titles = new List<string>();
                    titles.Add(title1);

                    return titles;
                }
            }

            public List<string> Columns
            {
                get
                {
                    var columns = new List<string>();
                    columns.Add(column1);
                    columns.Add(column2);
                    columns.Add(column3);
                    columns.Add(column4);

                    return columns;
                }
            }

            public List<string> Colors
            {
                get
                {
                    var colors = new List<string>();
                    colors.Add(color1);
                    colors.Add(color2);

                    return colors;
                }
            }

            public List<string> Images
            {
                get
                {
                    var images = new List<string>();
                    images.Add(image1);
                    images.Add(image2);
                    images.Add(image3);
                    images.Add(image4);
                    images.Add(image5);
                    images.Add(image6);
                    images.Add(image7);

                    return images;
                }
            }

            public DatabaseListing ToDatabaseListing()
            {
                var columnColors = new List<uint>();

                return new DatabaseListing(this.id, this.Titles, this.Columns, columnColors, this.Images);
            }
        }

        public static List<DatabaseListing> Query(FieldFilter filter)
        {
            var returnValue = new List<DatabaseListing>();
            var conn = DatabaseUtils.GetConnection(AlvenixDatabaseConfig.Instance.DatabaseName);
            // The SQL text comes straight from the filter, so the columns it selects decide which
            // ListingQueryResult properties get filled.
            var results = conn.Query<ListingQueryResult>(filter.GenerateSql());

            foreach (var result in results)
            {
                returnValue.Add(result.ToDatabaseListing());
            }

            return returnValue;
        }

        public static Player FetchListing(int internalId)
        {
            try
            {
                var conn = DatabaseUtils.GetConnection(AlvenixDatabaseConfig.Instance.DatabaseName);
                // GetWithChildren also loads the Club, League and Nation relations through their
                // foreign keys, which IsLegend and other Player members read.
                var player = conn.GetWithChildren<Player>(internalId);

                // Matches rows with the same player_id but a different primary key, so the fetched
                // row is not listed among its own versions; each match is also loaded with its
                // children.
                var otherVersions = conn.GetAllWithChildren<Player>(x => (x.player_id == player.player_id) && (x.Id != player.Id));

                player.OtherVersions.AddRange(otherVersions);

                return player;
            }
            catch (Exception ex)
            {
                // Any exception raised while loading or matching versions is logged, and the
                // method falls through to return null, so callers must check for null.
                Logger.Error($"Failed to resolve internal id to player. ID: {internalId}", ex, true);
            }

            return null;
        }
    }
}
