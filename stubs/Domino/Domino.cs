// Stand-in for the Lotus Notes COM interop (Notes is a host program that is not rebuilt): the
// database is a readable text file at the path given, and each saved document is appended to it
// with its items, headers, body and attachment names.
using System;
using System.Collections.Generic;
using System.IO;

namespace Domino
{
    public enum ACLLEVEL { ACLLEVEL_NOACCESS, ACLLEVEL_DEPOSITOR, ACLLEVEL_READER, ACLLEVEL_AUTHOR, ACLLEVEL_EDITOR, ACLLEVEL_DESIGNER, ACLLEVEL_MANAGER }

    public enum EMBED_TYPE { EMBED_ATTACHMENT = 1454 }

    public class NotesSession
    {
        public string NotesVersion { get { return "8.5.3"; } }
        public bool ConvertMime { get; set; }

        /// <summary>
        /// Does nothing in this stub, whatever the password; Notes starts the session with the user
        /// ID and this password.
        /// </summary>
        public void Initialize(string password)
        {
        }

        /// <summary>
        /// This stub ignores server and createOnFail and opens or creates no file; Notes looks the
        /// database up on the server.
        /// </summary>
        public NotesDatabase GetDatabase(string server, string path, bool createOnFail)
        {
            return new NotesDatabase(path);
        }

        public NotesStream CreateStream()
        {
            return new NotesStream();
        }
    }

    public class NotesSessionClass : NotesSession
    {
    }

    public class NotesDatabase
    {
        internal readonly string FilePath;

        internal NotesDatabase(string path)
        {
            FilePath = path;
        }

        public NotesDatabase CreateFromTemplate(string server, string path, bool inherit, int maxSize)
        {
            File.WriteAllText(path, "Notes database created from template " + FilePath + Environment.NewLine);
            return new NotesDatabase(path);
        }

        public void GrantAccess(string name, ACLLEVEL level)
        {
            File.AppendAllText(FilePath, "ACL: " + name + " = " + level + Environment.NewLine);
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(this);
        }
    }

    public class NotesDocument
    {
        readonly NotesDatabase database;
        internal readonly List<string> Lines = new List<string>();

        internal NotesDocument(NotesDatabase database)
        {
            this.database = database;
        }

        public void ReplaceItemValue(string name, object value)
        {
            Lines.Add(name + ": " + value);
        }

        public NotesMIMEEntity CreateMIMEEntity(string itemName)
        {
            return new NotesMIMEEntity(this);
        }

        public NotesRichTextItem CreateRichTextItem(string name)
        {
            return new NotesRichTextItem(this);
        }

        public bool Save(bool force, bool makeResponse, bool markRead)
        {
            File.AppendAllText(database.FilePath, "--- Document" + Environment.NewLine + string.Join(Environment.NewLine, Lines) + Environment.NewLine);
            // Unlike in Notes, the items are cleared after a save here, so a later Save writes
            // only items added since.
            Lines.Clear();
            return true;
        }

        public void PutInFolder(string folderName, bool createOnFail)
        {
            File.AppendAllText(database.FilePath, "Folder: " + folderName + Environment.NewLine);
        }
    }

    public class NotesMIMEEntity
    {
        readonly NotesDocument document;

        internal NotesMIMEEntity(NotesDocument document)
        {
            this.document = document;
        }

        public NotesMIMEHeader CreateHeader(string name)
        {
            return new NotesMIMEHeader(document, name);
        }

        public void SetContentFromBytes(NotesStream stream, string contentType, int encoding)
        {
            document.Lines.Add("Content-Type: " + contentType);
            document.Lines.Add(stream.Text);
        }
    }

    public class NotesMIMEHeader
    {
        readonly NotesDocument document;
        readonly string name;

        internal NotesMIMEHeader(NotesDocument document, string name)
        {
            this.document = document;
            this.name = name;
        }

        public void SetHeaderVal(string value)
        {
            document.Lines.Add(name + ": " + value);
        }
    }

    public class NotesStream
    {
        internal string Text = "";

        public bool Open(string path, string charset)
        {
            Text = File.ReadAllText(path);
            return true;
        }

        public void Close()
        {
        }
    }

    public class NotesRichTextItem
    {
        readonly NotesDocument document;

        internal NotesRichTextItem(NotesDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Only the file name is recorded in this stub; Notes copies the file into the document.
        /// </summary>
        public NotesEmbeddedObject EmbedObject(EMBED_TYPE type, string className, string source, string name)
        {
            document.Lines.Add("Attachment: " + Path.GetFileName(source));
            return new NotesEmbeddedObject();
        }
    }

    public class NotesEmbeddedObject
    {
    }
}
