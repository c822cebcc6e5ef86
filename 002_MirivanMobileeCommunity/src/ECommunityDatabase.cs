/*
 * Sets up the local SQLite store through ActiveRecord.Mobile, registering it under a fixed
 * identifier with the full list of model types. The seeded Create overloads first lay down a copy
 * from a file or stream. That copy happens when no file exists yet, or when the requested version
 * differs from the one stored in user preferences; the new version is then saved. Every overload
 * ends in CreateActiveDatabase, which makes the parent folder. If SQLite rejects the file, it
 * deletes it and creates an empty one. Delete and Dump act on the database registered under the
 * identifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using ActiveRecord.Mobile;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public static class ECommunityDatabase
    {
        /// <summary>
        /// Identifier under which ActiveDatabase registers this store. Delete looks the database up
        /// by it.
        /// </summary>
        public const string ECOMMUNITY_DATABASE_IDENTIFIER = "ActiveDatabase.ECommunity";

        /// <summary>
        /// Preference key holding the seed version last copied to disk.
        /// </summary>
        const string ECOMMUNITY_VERSION_KEY = "com.chlorophyll-vision.eCommunity.DbVersion";

        /// <summary>
        /// Opens or creates the database at path with no seed. No version is read or stored.
        /// </summary>
        public static void Create(string path)
        {
            CreateActiveDatabase(path);
        }

        public static void Create(string path, string seedDbPath, int version = 1)
        {
            if (String.IsNullOrWhiteSpace(seedDbPath))
            {
                throw new ArgumentNullException("seedDbPath", "seedDbPath must not be null or empty.");
            }

            // When no version is stored yet, the default is the requested version itself, so a
            // first run is not treated as an upgrade. Overwrite is then false, and the copy
            // happens only if the file is missing.
            int userVersion = CVUserPreferences.Instance.GetIntForKey(ECOMMUNITY_VERSION_KEY, version);

            // Example: stored 1 and requested 2 gives overwrite true, so the seed replaces the
            // existing file and any data written into it. Stored 2 and requested 2, with the file
            // present, copies nothing.
            bool overwrite = (version != userVersion);
            bool copySeed = overwrite || !File.Exists(path);

            if (copySeed)
            {
                // With overwrite false, File.Copy would throw if path existed. Here copySeed
                // without overwrite means the file is missing.
                File.Copy(seedDbPath, path, overwrite);
            }

            if (copySeed)
            {
                // The version is saved only after File.Copy returns. If the copy throws, the old
                // version stays and the next run tries again.
                CVUserPreferences.Instance.SetValueForKey(ECOMMUNITY_VERSION_KEY, version);
            }

            CreateActiveDatabase(path);
        }

        /// <summary>
        /// Same rule as the path overload; the version is stored after any copy, including
        /// a first copy onto a missing file.
        /// </summary>
        public static void Create(string path, Stream seedDbInputStream, int version = 1)
        {
            if (seedDbInputStream == null)
            {
                throw new ArgumentNullException("seedDbInputStream");
            }

            int userVersion = CVUserPreferences.Instance.GetIntForKey(ECOMMUNITY_VERSION_KEY, version);

            bool overwrite = (version != userVersion);

            // FileMode.Create truncates an existing file, so replacing an older seed needs no
            // extra step.
            if (overwrite || !File.Exists(path))
            {
                using (var outputFile = new FileStream(path, FileMode.Create))
                {
                    // Copies from the stream's current position. The stream is not disposed here
                    // and stays the caller's to close.
                    seedDbInputStream.CopyTo(outputFile);
                }

                CVUserPreferences.Instance.SetValueForKey(ECOMMUNITY_VERSION_KEY, version);
            }

            CreateActiveDatabase(path);
        }

        /// <summary>
        /// Runs last in every Create overload, so any seed file is already in place when the
        /// database is opened.
        /// </summary>
        static void CreateActiveDatabase(string path)
        {
            try
            {
                // GetDirectoryName gives null or empty for a bare file name or a root path; then
                // no folder is created.
                var parentFolderPath = Path.GetDirectoryName(path);
                if(!string.IsNullOrWhiteSpace(parentFolderPath))
                    Directory.CreateDirectory(parentFolderPath);
                    
                ActiveDatabase.Create(path, ECOMMUNITY_DATABASE_IDENTIFIER, ECommunityDatabase.Types.ToArray());
            }
            catch (SQLite.SQLiteException e)
            {
                CVLog.Warning("Unable to create database at path : {0}.\nException thrown: {1}", path, e.Message);
                CVLog.Warning("Deleting database at path : {0}.", path);
                CVLog.Warning("Creating new database at path : {0}.", path);
                // Recovery discards the file, including any seed just copied, and creates a fresh
                // one. Only SQLiteException is handled, and an error from this second Create
                // propagates.
                File.Delete(path);
                ActiveDatabase.Create(path, ECOMMUNITY_DATABASE_IDENTIFIER, ECommunityDatabase.Types.ToArray());
                CVLog.Warning("Successfully created new database at path : {0}.", path);
            }
        }

        public static void Delete()
        {
            // Needs a database already registered under the identifier by one of the Create
            // overloads, since the path comes from that registration.
            File.Delete(ActiveDatabase.DatabaseWithIdentifier(ECOMMUNITY_DATABASE_IDENTIFIER).Path);
        }

        /// <summary>
        /// Builds a text report with one section per model type. Each row goes on its own
        /// tab-indented line through its ToString, and a blank line follows every section but the
        /// last.
        /// </summary>
        public static string Dump ()
        {
            var res = new StringBuilder();

            res.AppendFormat("== Dumping eCommunity database at {0}.", DateTime.Now);
            res.AppendLine("");

            res.AppendLine("Services:");
            ActiveModel<Service>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("Filters:");
            ActiveModel<Filter>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("Items:");
            ActiveModel<Item>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("Tags:");
            ActiveModel<Tag>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            // The TagActions section lists GameAction rows, which are printed again under
            // GameActions. MappingEntries lists Marker rows.
            res.AppendLine("TagActions:");
            ActiveModel<GameAction>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("MappingEntries:");
            ActiveModel<Marker>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("Circuits:");            
            ActiveModel<Circuit>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("Steps:");            
            ActiveModel<Step>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("GameActions:");            
            ActiveModel<GameAction>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("Authors:");            
            ActiveModel<Author>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("Schedules:");            
            ActiveModel<Schedule>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));
            res.AppendLine("");

            res.AppendLine("Thumbnail:");            
            ActiveModel<Thumbnail>.All ().Select (x => string.Format ("\t{0}", x)).ToList ().ForEach (s => res.AppendLine (s));

            return res.ToString ();
        }

        /// <summary>
        /// Builds a new list on each read and hands it to ActiveDatabase.Create. Every type that
        /// Dump reads appears here.
        /// </summary>
        static List<Type> Types
        {
            get
            {
                var types = new List<Type>();

                types.Add(typeof(Service));
                types.Add(typeof(Settings));
                types.Add(typeof(Tag));
                types.Add(typeof(Item));
                types.Add(typeof(Filter));
                types.Add(typeof(Circuit));
                types.Add(typeof(Step));
                types.Add(typeof(GameAction));
                types.Add(typeof(Author));
                types.Add(typeof(Marker));
                types.Add(typeof(Location));
                types.Add(typeof(EncyclopediaFolder));
                types.Add(typeof(AppResources));
                types.Add(typeof(Form));
                types.Add(typeof(Field));
                types.Add(typeof(Schedule));
                types.Add(typeof(Thumbnail));
                types.Add (typeof (Stat));

                return types;
            }
        }
    }
}
