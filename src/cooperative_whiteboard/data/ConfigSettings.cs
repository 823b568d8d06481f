/*
 * Keeps the program's user settings in an XML tree held in memory. The tree is loaded from a file
 * when the object is built, or filled with defaults when that file does not exist. Setters change
 * the tree and set a dirty flag. Flush writes the whole tree back to the same path only while that
 * flag is set, and the finalizer calls Flush as a last resort. Getters read and convert child
 * element text directly, so they depend on the elements that OpenFile creates or that the loaded
 * file already contains.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace cooperative_whiteboard.data
{
    public class ConfigSettings
    {
        /// <summary>
        /// A relative name, so File.Exists, XElement.Load and the StreamWriter all resolve it
        /// against the process's current working directory.
        /// </summary>
        const string ConfigFile_Name = "coop_wb_config.xml";

        const string RootNode_Name = "Configuration";

        const string RecentDirectories_Name = "RecentDirectories";
        const string Directory_Name = "Directory";

        const string LastServer_name = "LastServer";

        const string LocalServerPort_name = "LocalServerPort";

        const string DownloadFolder_name = "DownloadFolder";

        const string AutomaticDownload_name = "DownloadWithoutAsking";

        /// <summary>
        /// Written into a newly built configuration and also returned by DefaultPort.
        /// </summary>
        const ushort DefaultLocalPort = 12543;

        /// <summary>
        /// Root element; every accessor looks up a direct child of it by name, so a loaded file
        /// that lacks one of those children makes that accessor throw NullReferenceException.
        /// </summary>
        XElement config;

        string filename;

        /// <summary>
        /// Set by any setter that changes the tree and by building defaults; cleared only after
        /// Flush has written the file.
        /// </summary>
        bool needs_flush;
        public ConfigSettings()
        {
            OpenFile(ConfigFile_Name);
        }

        public ConfigSettings(string file)
        {
            OpenFile(file);
        }

        /// <summary>
        /// Runs on the finalizer thread at a time the runtime picks, so callers that need the file
        /// updated at a known point must call Flush themselves.
        /// </summary>
        ~ConfigSettings()
        {
            Flush();
        }

        public void Flush()
        {
            if (needs_flush)
            {
                // Overwrites the whole file; Write(object) uses XElement.ToString, which produces
                // indented XML without an XML declaration.
                StreamWriter w = new StreamWriter(filename);

                w.Write(config);

                w.Close();

                needs_flush = false;
            }
        }

        /// <summary>
        /// Adds the directory as a new Directory child unless an entry already compares equal to it
        /// under the culture-sensitive String.CompareTo.
        /// </summary>
        public void AddToRecentDirectories(String directory)
        {
            XElement directory_tag = config.Element(RecentDirectories_Name);

            XElement dir = new XElement(Directory_Name);

            dir.Value = directory;

            String[] current_dirs = RecentDirectories();
            // RecentDirectories returns null rather than an empty array when the list has no
            // entries.
            if (current_dirs != null)
            {
                foreach (String str in current_dirs)
                {
                    if (str.CompareTo(directory) == 0)
                    {
                        return;
                    }
                }
            }
            // Only reached when an entry is actually added, so a duplicate leaves the dirty flag
            // unchanged.
            needs_flush = true;
            directory_tag.Add(dir);           
        }

        /// <summary>
        /// Rebuilds the list with the download folder first, followed by the given directories in
        /// order, with repeats dropped. RemoveAll does not set the dirty flag, but the first add
        /// always succeeds on the emptied list, and that add sets it.
        /// </summary>
        public void ChangeRecentDirectories(String[] directories)
        {
            XElement directory_tag = config.Element(RecentDirectories_Name);

            directory_tag.RemoveAll();

            AddToRecentDirectories(DownloadDir());

            foreach (String str in directories)
            {
                AddToRecentDirectories(str);
            }
        }

        public void SetLastServer(String server)
        {
            needs_flush = true;
            config.Element(LastServer_name).Value = server;
        }

        public void SetLocalServerPort(Int32 port)
        {
            needs_flush = true;
            config.Element(LocalServerPort_name).SetValue(port);
        }

        public void SetDownloadFolder(String folder)
        {
            needs_flush = true;
            config.Element(DownloadFolder_name).SetValue(folder);
        }

        /// <summary>
        /// Compares against the stored value first so that setting an unchanged value does not
        /// force a write.
        /// </summary>
        public void SetAutoDownload(Boolean value)
        {
            if (AutoDownload() != value)
            {
                needs_flush = true;
                config.Element(AutomaticDownload_name).SetValue(value);
            }
        }

        /// <summary>
        /// Returns entry texts in document order, or null when the RecentDirectories element has no
        /// children.
        /// </summary>
        public String[] RecentDirectories()
        {
            String[] dir_list = null;

            XElement directory_tag = config.Element(RecentDirectories_Name);
            if (directory_tag.HasElements)
            {
                List<String> list = new List<string>();
                foreach (var dir in directory_tag.Elements())
                {
                    list.Add(dir.Value);
                }
                dir_list = list.ToArray();
            }
            return dir_list;
        }

        public String LastServer()
        {
            return config.Element(LastServer_name).Value;
        }
        public ushort LocalServerPort()
        {
            // Throws FormatException for non-numeric text and OverflowException for values outside
            // 0 to 65535.
            return Convert.ToUInt16(config.Element(LocalServerPort_name).Value);
        }

        public ushort DefaultPort()
        {
            return DefaultLocalPort;
        }
        public String DownloadDir()
        {
            return config.Element(DownloadFolder_name).Value;
        }

        public Boolean AutoDownload()
        {
            return Convert.ToBoolean(config.Element(AutomaticDownload_name).Value);
        }

        /// <summary>
        /// An existing file is used as loaded; otherwise a default tree is built in memory. In both
        /// cases the path is stored so that Flush writes back to it.
        /// </summary>
        private void OpenFile(String file)
        {
            
            if (File.Exists(file))
            {
                config = XElement.Load(file);
            }
            else
            {
                config = new XElement(RootNode_Name);

                XElement recent_dirs = new XElement(RecentDirectories_Name);

                XElement directory_elem = new XElement(Directory_Name);
                XElement port_elem = new XElement(LocalServerPort_name);
                XElement server_elem = new XElement(LastServer_name);
                XElement download_folder_elem = new XElement(DownloadFolder_name);
                XElement download_auto_folder_elem = new XElement(AutomaticDownload_name);

                // Both the first recent directory and the download folder start as the working
                // directory at the time of the first run.
                directory_elem.SetValue(Directory.GetCurrentDirectory());
                server_elem.SetValue("");
                port_elem.SetValue(DefaultLocalPort);
                download_folder_elem.SetValue(Directory.GetCurrentDirectory());
                download_auto_folder_elem.SetValue(false);

                config.Add(download_folder_elem);
                config.Add(download_auto_folder_elem);

                config.Add(port_elem);
                recent_dirs.Add(directory_elem);
                config.Add(server_elem);
                config.Add(recent_dirs);

                // The defaults exist only in memory until the first Flush writes them.
                needs_flush = true;
            }

            filename = file;
        }
    }
}
