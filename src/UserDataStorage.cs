/*
 * Holds named byte arrays in one process-wide instance, in a sorted dictionary keyed by string.
 * The whole dictionary is saved to one file in the user's application data folder. Set and Remove
 * change only memory. Load replaces the dictionary from the file, and Save writes it back through
 * SerializerUtil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using ixlaDor;

namespace ixlaDor
{
    public class UserDataStorage
    {
        private SortedDictionary<string, byte[]> config = new SortedDictionary<string, byte[]>();
        /// <summary>
        /// Created when the class is first used. The constructor is private, so this is the only
        /// instance.
        /// </summary>
        private static UserDataStorage _instance = new UserDataStorage();
        private string UserDataFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\fleet.dat";

        private UserDataStorage()
        {
        }

        public static UserDataStorage Instance()
        {
            return _instance;
        }

        public byte[] GetUserData(string resId)
        {
            // Returns null for an unknown key.
            if (config.ContainsKey(resId))
            {
                return config[resId];
            }
            return null;
        }

        public void SetUserData(string resId, byte[] data)
        {
            // Overwrites any data already stored under the key.
            config[resId] = data;
        }

        public void RemoveUserData(string resId)
        {
            if (config.ContainsKey(resId))
            {
                config.Remove(resId);
            }
        }

        public void Load()
        {
            FileInfo fileInfo = new FileInfo(UserDataFile);
            // A missing or empty file leaves the current data as it is. The dictionary is replaced
            // only after deserializing succeeds, so a read or format error also keeps it.
            if (fileInfo.Exists)
            {
                BinaryReader br = null;
                try
                {
                    br = new BinaryReader(File.Open(UserDataFile, FileMode.Open));
                    if (br.BaseStream.Length > 0)
                    {
                        byte[] buffer = new byte[br.BaseStream.Length];
                        br.Read(buffer, 0, buffer.Length);
                        config = SerializerUtil.Deserialize<SortedDictionary<string, byte[]>>(buffer);
                    }
                }
                catch
                {
                }
                finally
                {
                    if (br != null) br.Close();
                }
            }
        }

        /// <summary>
        /// The new content is written to a side file first; only then is the old file replaced. A
        /// failure to write it is thrown and leaves the old file as it was.
        /// </summary>
        public void Save()
        {
            string newFile = UserDataFile + ".new";
            BinaryWriter bw = null;
            try
            {
                bw = new BinaryWriter(File.Open(newFile, FileMode.Create));
                byte[] content = SerializerUtil.Serialize(config);
                bw.Write(content);
            }
            finally
            {
                if (bw != null) bw.Close();
            }

            FileInfo fileInfo = new FileInfo(UserDataFile);
            if (fileInfo.Exists)
            {
                try
                {
                    // File.Move does not overwrite an existing file, so the old one is deleted
                    // first.
                    fileInfo.Delete();
                }
                catch
                { }
            }
            File.Move(newFile, UserDataFile);
        }
    }
}
