// Stand-in for a PST store (no served package writes PST): the folder tree and every added
// message are written as readable text into the file at the chosen .pst path on Dispose.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Email.Outlook;

namespace Aspose.Email.Outlook.Pst
{
    public enum FileFormatVersion { Unicode }
    public enum StandardIpmFolder { Inbox }

    public class FolderInfo
    {
        readonly string name;
        readonly List<FolderInfo> folders = new List<FolderInfo>();
        readonly List<MapiMessage> messages = new List<MapiMessage>();
        internal FolderInfo(string name) { this.name = name; }

        public FolderInfo GetSubFolder(string name) { return folders.Find(f => f.name == name); }

        public FolderInfo AddSubFolder(string name)
        {
            var folder = new FolderInfo(name);
            folders.Add(folder);
            return folder;
        }

        /// <summary>
        /// Aspose.Email returns the new message's entry ID. This stub returns the folder name, a
        /// slash and the folder's message count, for example Inbox/2.
        /// </summary>
        public string AddMessage(MapiMessage msg)
        {
            messages.Add(msg);
            return name + "/" + messages.Count;
        }

        internal void Write(StringBuilder text, string path)
        {
            path = path + "\\" + name;
            text.AppendLine("Folder: " + path);
            foreach (MapiMessage m in messages)
            {
                text.AppendLine("  Message");
                text.AppendLine("    Subject: " + m.Subject);
                text.AppendLine("    From: " + m.From);
                text.AppendLine("    To: " + m.To);
                text.AppendLine("    Date: " + m.Date);
                foreach (MapiAttachment a in m.Attachments)
                    text.AppendLine("    Attachment: " + a.LongFileName + " (" + a.Data.Length + " bytes)");
                text.AppendLine("    Body:");
                foreach (string line in (m.BodyText ?? m.BodyHtml ?? string.Empty).Split('\n'))
                    text.AppendLine("      " + line.TrimEnd('\r'));
            }
            foreach (FolderInfo f in folders)
                f.Write(text, path);
        }
    }

    public class PersonalStorage : IDisposable
    {
        readonly string path;
        readonly Dictionary<StandardIpmFolder, FolderInfo> predefined = new Dictionary<StandardIpmFolder, FolderInfo>();
        public StoreInfo Store { get; private set; }
        PersonalStorage(string path) { this.path = path; Store = new StoreInfo(); }

        /// <summary>
        /// This stub ignores the version and leaves the file empty until Dispose writes text into
        /// it; Aspose.Email creates a PST store in the file.
        /// </summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            File.WriteAllText(path, string.Empty);
            return new PersonalStorage(path);
        }

        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder type)
        {
            if (!predefined.ContainsKey(type))
                predefined[type] = new FolderInfo(name);
            return predefined[type];
        }

        public FolderInfo GetPredefinedFolder(StandardIpmFolder type) { return CreatePredefinedFolder(type.ToString(), type); }

        public void Dispose()
        {
            var text = new StringBuilder("Personal Storage: " + Store.DisplayName + Environment.NewLine);
            foreach (FolderInfo f in predefined.Values)
                f.Write(text, string.Empty);
            File.WriteAllText(path, text.ToString());
        }
    }

    public class StoreInfo
    {
        internal string DisplayName = string.Empty;
        public void ChangeDisplayName(string name) { DisplayName = name; }
    }
}
