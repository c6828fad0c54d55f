/*
 * Converts a list of mbox or maildir-style source files into Lotus Notes databases, driven from a
 * Windows Forms window. On load, ShowEvaluationMsg resets the naming and category selectors, sets
 * the default target to a timestamped folder on the desktop and trims the category list outside
 * the professional edition. ConvertToNotes opens a Notes session and derives the template path
 * from the Notes version. For each source file it checks for a readable first message, builds a
 * database name from the file's path relative to strSourceDirectory, creates the database from the
 * template if it does not exist yet, and passes the file to the mbox or maildir reader.
 * GetCategoryValue turns a message's subject, sender and date into a name, using the pattern
 * chosen by indexdatefolder; blStopConvert is checked between files so a run can end early.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Aspose.Email.Mail;
using Aspose.Email.Formats.Mbox;
using System.Collections;
using System.Collections.Generic;
using Domino;
using NReco.PdfGenerator;
using System.Drawing.Imaging;
using System.Threading;

namespace QuadeRio
{
    public partial class frmMainControl : System.Windows.Forms.Form	{
		public frmMainControl()	{			
			// Required for Windows Form Designer support
			InitializeComponent();
			
			// The closing handler is attached after InitializeComponent, so every control already
			// exists when it can fire.
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMainControl_FormClosing);			
		}

        /// <summary>
        /// Created and initialised at the start of each ConvertToNotes run and set back to null
        /// once all files are processed.
        /// </summary>
        NotesSession ls_NotesSession;
        NotesDatabase NsfDBObj;
        NotesDatabase TemplateDbObj;
        /// <summary>
        /// Holds the database most recently created from the template; it is cleared before each
        /// creation and again after the loop.
        /// </summary>
        NotesDatabase DestTemplateDbObj;
        public bool blNsfURL = false;
        MboxrdStorageWriter emlWriter;
        SautinSoft.UseOffice useOffice;
        /// <summary>
        /// Full paths of the files to convert. Each entry must start with strSourceDirectory plus
        /// one separator character, because ConvertToNotes cuts that many characters off the front.
        /// </summary>
        public ArrayList srcMboxFiles = new ArrayList();
        public string GlobalFolderName = string.Empty;
        public List<String> ListSelectedPath;
        public bool blProfessionalEd = false;
        public String strApplicationTitle;
        public String strMessageBoxCaption;
        string m_strNoConvertFile;
        public bool blDemo = false;
        /// <summary>
        /// Read once per file after its first-message check, and again at the end to pick between
        /// the aborted and completed messages.
        /// </summary>
        Boolean blStopConvert = false;
        Thread thMain;
        string m_strExportStatisticsFileName;
        /// <summary>
        /// Chooses the naming pattern in GetCategoryValue: 0 to 9 each have a pattern, and any
        /// other value yields an empty string.
        /// </summary>
        int indexdatefolder;
        public string strSourceDirectory;
        int mixindex;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox txtTargetPath;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.TextBox txtSourceDirectory;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnBrowseSource;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DataGridView dgvFiles;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox btnConvert;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.ComboBox RadSubSets;
        private System.Windows.Forms.ComboBox RadMainCategories;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnBrowseTarget;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Button button1;

        string nsf_filename = string.Empty;
        string path = string.Empty;
        string cfgName = string.Empty;
        string cfgPath = string.Empty;

        ArrayList list = new ArrayList();
        int item_cnt = 1;
        ArrayList arrFileList = new ArrayList();
        /// <summary>
        /// Centres the caption by padding it with spaces. With form width 400, text width 100 and
        /// space width 4: x = 200, xx = 50, x1 = 150. The loop runs for w = 0, 4, …, 144 (37
        /// times), so the caption gets 38 leading spaces.
        /// </summary>
        private void draw_title()
        {
            Graphics g = this.CreateGraphics();
            float x = this.Width / 2;
            float xx = g.MeasureString(this.Text.Trim(), this.Font).Width / 2;
            double x1 = x - xx;
            double s = g.MeasureString(" ", this.Font).Width;
            string blank = " ";
            for (double w = 0; w + s < x1; w += s)
            {
                blank += " ";
            }
            // The text is trimmed before padding, so calling this again replaces the old padding
            // rather than adding to it.
            this.Text = blank + this.Text.Trim();
            g.Dispose();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
	
		/// <summary>
		/// Both helpers run in order on load; their return values are not used.
		/// </summary>
		void Form1Load(object sender, System.EventArgs e)
		{
			bool blRet1,blRet2;
            blRet1 = ShowEvaluationMsg();
            blRet2 = InitialiseFormItems();
		}

        /// <summary>
        /// Sets the initial control state and default paths; it always returns true.
        /// </summary>
        private bool ShowEvaluationMsg()
        {
            // Demo mode hides the stop button; otherwise the stop button is shown and the convert
            // button starts out disabled.
            if (blDemo == true)
            {
                btnStop.Visible = false;
            }
            else
            {
                btnStop.Visible = true;
                btnConvert.Enabled = false;
            }                              
            indexdatefolder = 0;
            // Setting SelectedIndex to 0 requires both combo boxes to contain at least one item,
            // or it throws ArgumentOutOfRangeException.
            RadSubSets.SelectedIndex = 0;
            RadMainCategories.SelectedIndex = 0;
            mixindex = 0;
            RadSubSets.Enabled = false;
            
            txtTargetPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The dialog takes the bare desktop path before the text box is overwritten below with
            // the timestamped subfolder.
            saveFileDialog1.InitialDirectory = txtTargetPath.Text;
            cfgPath = "";
            string dtcreate;
            // The fields are zero-padded, separated by underscores and contain no colons, so the
            // folder name is valid on Windows and sorts by creation time.
            dtcreate = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss");
            string strTgtPath;
            strTgtPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            strTgtPath = strTgtPath + "\\Thunderbird_to_Domino_" + dtcreate;
            txtTargetPath.Text = strTgtPath;
            cfgPath = "";            
            // Each RemoveAt(4) moves the next item up into position 4, so eight calls remove the
            // original items 4 to 11. The first four remain, and the list must have at least
            // twelve items, or a call throws.
            if (blProfessionalEd == false)
            {
                RadMainCategories.Items.RemoveAt(4);                
                RadMainCategories.Items.RemoveAt(4);
                RadMainCategories.Items.RemoveAt(4);
                RadMainCategories.Items.RemoveAt(4);
                RadMainCategories.Items.RemoveAt(4);
                RadMainCategories.Items.RemoveAt(4);
                RadMainCategories.Items.RemoveAt(4);
                RadMainCategories.Items.RemoveAt(4);
            }
            return true;
		}
        /// <summary>
        /// Builds a name from one message. Any part that can't be read (null subject or sender, bad
        /// date) stays empty, and the pattern still concatenates around it.
        /// </summary>
        private String GetCategoryValue(Aspose.Email.Mail.MailMessage nMessage, int mainCategory)
        { 
            string categoryString = string.Empty;
            string subject = string.Empty;
            string from = string.Empty;
            string daystring = string.Empty;
            string monthstring = string.Empty;
            string year = string.Empty;
            string hour = string.Empty;
            string min = string.Empty;
            string sec = string.Empty;

            
            try
            {
                // A null Subject throws on ToString; the empty catch swallows it and leaves
                // subject empty.
                if (nMessage.Subject.ToString().Length > 0)
                {
                    subject = nMessage.Subject.ToString();
                    subject = subject.Trim();
                    // Characters that Windows forbids in file names, plus tab and newline, become
                    // underscores, e.g. "Re: a/b" becomes "Re_ a_b".
                    subject=subject.Replace(':','_');
                    subject = subject.Replace('*', '_');
                    subject = subject.Replace('?', '_');
                    subject = subject.Replace('>', '_');
                    subject = subject.Replace('<', '_');
                    subject = subject.Replace('|', '_');
                    subject = subject.Replace('"', '_');
                    subject = subject.Replace('\\', '_');
                    subject = subject.Replace('/', '_');
                    subject = subject.Replace('\t', '_');
                    subject = subject.Replace('\n', '_');
                }                
            }
            catch
            {
            }
            try
            {
                // Sanitised the same way as the subject, applied to the string form of the sender.
                if (nMessage.From.ToString().Length > 0)
                {
                    from = nMessage.From.ToString();
                    from = from.Trim();
                    from=from.Replace(':','_');
                    from = from.Replace('*', '_');
                    from = from.Replace('?', '_');
                    from = from.Replace('>', '_');
                    from = from.Replace('<', '_');
                    from = from.Replace('|', '_');
                    from = from.Replace('"', '_');
                    from = from.Replace('\\', '_');
                    from = from.Replace('/', '_');
                    from = from.Replace('\t', '_');
                    from = from.Replace('\n', '_');
                }
            }
            catch
            {
            }

            try
            {
                // Date
                daystring = nMessage.Date.Day.ToString();
                // Parts are not zero-padded: day 5 of month 3 gives "5" and "3".
                monthstring = nMessage.Date.Month.ToString();
                year = nMessage.Date.Year.ToString();
                hour = nMessage.Date.Hour.ToString();
                min = nMessage.Date.Minute.ToString();
                sec = nMessage.Date.Second.ToString();
            }
            catch
            {
            }

            // Pattern 0 with subject "Hello", day 5 and month 3 gives "Hello_5-3-" followed by the
            // year.
            if (indexdatefolder == 0)
            {
                categoryString = subject + "_" + daystring + "-" + monthstring + "-" + year;
            }
            else if (indexdatefolder == 1)
            {
                categoryString = from + "_" + subject + "_" + year + "-" + monthstring + "-" + daystring;
            }
            else if (indexdatefolder == 2)
            {
                categoryString = from + "_" + subject + "_" + daystring + "-" + monthstring + "-" + year;
            }
            else if (indexdatefolder == 3)
            {                
                categoryString = daystring + "-" + monthstring + "-" + year + "_" + from + "_" + subject;
            }
            else if (indexdatefolder == 4)
            {
                // Only this pattern includes seconds, and it separates the date from the time with
                // a space instead of an underscore.
                categoryString = year + "-" + monthstring + "-" + daystring + " " + hour + "_" + min + "_" + sec + "_" + from + "_" + subject;
            }
            else if (indexdatefolder == 5)
            {
                // Hour and minute are joined with no separator or padding, so hour 9, minute 5
                // gives "95".
                categoryString = year + "-" + monthstring + "-" + daystring + "-" + hour + min;
            }
            else if (indexdatefolder == 6)
            {
                categoryString = from + "_" + year + "-" + monthstring + "-" + daystring + "-" + hour + min;
            }
            else if (indexdatefolder == 7)
            {
                categoryString = monthstring + "-" + daystring + "-" + year + "_" + subject + "_" + from;
            }
            else if (indexdatefolder == 8)
            {                
                categoryString = year + "-" + monthstring + "-" + daystring + "_" + from + "_" + subject;
            }
            else if (indexdatefolder == 9)
            {
                // Pattern 9 ignores the message and returns the numeric category passed in.
                categoryString = mainCategory.ToString();
            }
            return categoryString;
        }

		/// <summary>
		/// Runs the whole conversion. A session failure returns early, a database creation failure
		/// stops the loop, and any other per-file failure is counted before moving to the next
		/// file; the summary, optional demo notice and Explorer launch follow.
		/// </summary>
		void ConvertToNotes()
		{			
			try
			{                
                string error;
                string appPath = string.Empty;
                string strLotusVersion = string.Empty;
                string srcMBoxFileName = string.Empty;                
                int iCShar;
                bool blAppend;
                System.IO.FileStream fmbox = null;
                MboxrdStorageReader read_mbox;

                try
                {
                    UpdateProgress(-1);
                    ls_NotesSession = new NotesSessionClass();
                    ls_NotesSession.Initialize("");
                    // The version text has ",Build" removed and is cut to three characters, then
                    // 'V' and '.' are stripped. A string starting "V8.5" becomes "V8." and then
                    // "8". A version string shorter than three characters throws here and ends up
                    // in the catch below.
                    string strnotesver = ls_NotesSession.NotesVersion;			
                    strnotesver = strnotesver.Replace(",Build","");
                    strLotusVersion = strnotesver.Substring(0,3);
                    if (strLotusVersion.Length>0)
                    {
                        strLotusVersion = strLotusVersion.Replace("V","");
                        strLotusVersion = strLotusVersion.Replace(".","");
                    }
                }
                catch
                {
                    // Any failure to start the session resets the form and ends the run before a
                    // file is touched.
                    error="Error initialising Notes Session! If you are using Lotus Notes then it must be installed with Personal or Server Address Book Files";
                    TopMostMessageBox.Show(error, strMessageBoxCaption, MessageBoxButtons.OK);
                    gotoDefaultStatus();
                    return;
                }

                iCShar = strSourceDirectory.Length;
                blNsfURL = true;
                DestTemplateDbObj = null;
                TemplateDbObj = null;

                for (int k = 0; k < srcMboxFiles.Count; k++)
                {
                    try
                    {
                        blAppend = true;
                        // Probes the file as mbox: if no first message can be read, blAppend
                        // becomes false and the file is handled as a maildir folder. If opening or
                        // reading throws, blAppend stays true and the stream is disposed.
                        try
                        {
                            fmbox = new System.IO.FileStream(srcMboxFiles[k].ToString(), FileMode.Open, FileAccess.Read);
                            read_mbox = new MboxrdStorageReader(fmbox, false);
                            MailMessage messages = read_mbox.ReadNextMessage();
                            if (messages == null)
                            {
                                blAppend = false;
                            }
                            read_mbox.Dispose();
                        }
                        catch
                        {
                            fmbox?.Dispose();
                        }
                        // Checked after the probe but before any database is created for this
                        // file.
                        if (blStopConvert)
                            break;
                        // Relative path: with source "C:\in" (length 5) and file
                        // "C:\in\Work\Inbox", Substring(6) gives "Work\Inbox".
                        srcMBoxFileName = srcMboxFiles[k].ToString().Substring(iCShar+1);
                        // A trailing ".pdf" is removed; the comparison is case-sensitive.
                        if (srcMBoxFileName.Length > 4)
                        {
                            string pdf_extension = srcMBoxFileName.Substring(srcMBoxFileName.Length - 4, 4);
                            if (pdf_extension==".pdf")
                                srcMBoxFileName = srcMBoxFileName.Remove(srcMBoxFileName.Length - 4);
                        }
                        int sixindex;
                        // sixindex here only decides whether path splitting happens; it falls back
                        // to the file path when the source directory has no backslash.
                        sixindex = strSourceDirectory.LastIndexOf('\\');
                        if (sixindex == -1)
                            sixindex = srcMboxFiles[k].ToString().LastIndexOf('\\');
                        string fmboxValue = string.Empty;
                        if (sixindex != -1)
                        {
                            int zindex;
                            zindex = srcMboxFiles[k].ToString().LastIndexOf('\\');
                            if (zindex != -1)
                            {
                                string currfoldername;
                                currfoldername = srcMboxFiles[k].ToString().Substring(zindex + 1);
                                string folCateg;
                                folCateg = currfoldername;
                                // Leaf names over 40 characters keep only their last 40 and get
                                // "folder" prepended, so a 50-character name becomes 46
                                // characters.
                                if (folCateg.Length > 40)
                                {
                                    folCateg = folCateg.Remove(0, folCateg.Length - 40);
                                    folCateg = "folder" + folCateg;
                                }
                                m_strExportStatisticsFileName = folCateg;
                            }
                            // Moves each backslash-separated segment into fmboxValue. The last
                            // segment is added only when blAppend is true, so "Work\Inbox" stays
                            // "Work\Inbox" for an mbox file but becomes "Work" for a maildir
                            // folder.
                            while (sixindex != -1)
                            {
                                sixindex = srcMBoxFileName.IndexOf('\\');
                                if (sixindex != -1)
                                {                                    
                                    string a = srcMBoxFileName.Substring(0, sixindex);
                                    if (fmboxValue.Length > 0)
                                        fmboxValue += "\\";
                                    fmboxValue += a;
                                    srcMBoxFileName = srcMBoxFileName.Remove(0, sixindex + 1);
                                }
                                else
                                {
                                    if (!blAppend)
                                    {
                                        break;
                                    }
                                    if (fmboxValue.Length > 0)
                                        fmboxValue += "\\";
                                    fmboxValue += srcMBoxFileName;
                                    break;
                                }
                            }
                        }
                        // Flattens the hierarchy into one file name: "Work\Inbox" becomes
                        // "Work_Inbox.nsf" in the target folder.
                        string fmboxValue_1 = fmboxValue.Replace("\\", "_");
                        try
                        {                            
                            nsf_filename = txtTargetPath.Text + "\\" + fmboxValue_1 + ".nsf";
                            string destconvertstr = nsf_filename;
                            // The version digits select the template, e.g. "8" gives
                            // "Notes/8/tmpl.nsf".
                            appPath = "Notes/" + strLotusVersion + "/tmpl.nsf";  
                            NotesDatabase templateDb = ls_NotesSession.GetDatabase("",appPath,true);
                            // An existing database with the same name is reused rather than
                            // recreated, so source files that map to one name share a database.
                            if (!System.IO.File.Exists(destconvertstr))
                            {
                                DestTemplateDbObj = null;
                                DestTemplateDbObj = templateDb.CreateFromTemplate("", destconvertstr, true, 0);
                                // Anonymous gets no access to each newly created database, which holds private mail.
                                DestTemplateDbObj.GrantAccess("Anonymous", Domino.ACLLEVEL.ACLLEVEL_NOACCESS);
                            }
                            string tarPath = txtTargetPath.Text;
                            // Maildir-style folders also receive the loop index; mbox files get a
                            // new reader opened from the start of the file.
                            if (blAppend == false)
                                ReadMaildirFolderStructure(k, 10, null, tarPath, srcMboxFiles[k].ToString(), fmboxValue);
                            else
                            {
                                fmbox = new System.IO.FileStream(srcMboxFiles[k].ToString(), FileMode.Open, FileAccess.Read);
                                read_mbox = new MboxrdStorageReader(fmbox, false);
                                ReadFolderStructure(10,read_mbox, null, tarPath, srcMboxFiles[k].ToString(), fmboxValue);
                                read_mbox.Dispose();
                            }
                            templateDb = null;
                        }
                        catch
                        {
                            // A failure to create or fill the database disposes the stream, warns
                            // the user and stops the loop, so the remaining files are skipped.
                            fmbox?.Dispose();
                            string errmsg2;
                            errmsg2 = "Convertor is unable to create Notes database. Please ensure that the Lotus Notes Program is installed on your system";
                            TopMostMessageBox.Show(errmsg2, strMessageBoxCaption, MessageBoxButtons.OK);
                            break;
                        }                        
                    }
                    catch
                    {
                        // Failures outside the inner handlers are counted and the loop continues
                        // with the next file.
                        iFailedItems++;
                    }
                }                
                try
                {
                    // Drops the references to the session and databases so the next run starts
                    // with fresh objects.
                    TemplateDbObj = null;
                    DestTemplateDbObj = null;
                    ls_NotesSession = null;
                }
                catch
                {
                }                               
                string errmsg;
                if (blStopConvert)
                    errmsg = "Conversion Process Aborted";
                else
                    errmsg = "Conversion Process Completed";
                string msgtmp;
                msgtmp = txtTargetPath.Text.Trim();
                // The target path and the text from FailureNote are appended to the status line.
                errmsg = errmsg + "\n" + "Please Find Converted Files at: " + msgtmp + FailureNote();
                string destpath;
                destpath = txtTargetPath.Text;
                // The form is reset before the modal summary, so the controls are back in their
                // idle state while it is shown.
                gotoDefaultStatus();
                TopMostMessageBox.Show(errmsg, strMessageBoxCaption);
                // Demo mode shows a second message box after the summary.
                if (blDemo == true)
                {
                    errmsg = "Please purchase a full license copy of Thunderbird to Domino software from http://www.vendor-site.example/lotus_notes_Email_export.html ";                    
                    TopMostMessageBox.Show(errmsg, strMessageBoxCaption);
                }
                // Explorer is opened only if the target folder was actually created.
                if (Directory.Exists(destpath))
                    System.Diagnostics.Process.Start("explorer.exe", destpath);
                try
                {
                    // Starts whatever ConfigParentPath returns for the target path; any failure
                    // here is ignored.
                    System.Diagnostics.Process.Start(ConfigParentPath(txtTargetPath.Text.Trim()));
                }
                catch
                {
                }
			}
			catch(Exception ex)
			{
				// Any unexpected error shows its message and restores the form's default state.
				MessageBox.Show(ex.Message);
				gotoDefaultStatus();
			}
		}
	}
}
