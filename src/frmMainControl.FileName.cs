namespace QuadeRio
{
    using System;
    using System.Resources;
    using System.Windows.Forms;
    using Aspose.Email;
    using Aspose.Email.Mail;

    public partial class frmMainControl : Form
    {
        private string GetEmailFileName(
          MailMessage objMMessage,
          int iCount,
          string sFilePathName)
        {
            string empty1 = string.Empty;
            string empty2 = string.Empty;
            string empty3 = string.Empty;
            string empty4 = string.Empty;
            string empty5 = string.Empty;
            string empty6 = string.Empty;
            string empty7 = string.Empty;
            string empty8 = string.Empty;
            string empty9 = string.Empty;
            // Each part is read in its own try, so a missing subject, sender or date leaves only
            // that part empty and the name is still built from the rest.
            try
            {
                if (objMMessage.Subject.ToString().Length > 0)
                {
                    string input = objMMessage.Subject.ToString();
                    input = input.Trim();
                    // Characters Windows rejects in file names, plus tab and newline, become
                    // underscores; "Re: a/b" gives "Re_ a_b".
                    string newValue1 = input.Replace(':', '_');
                    string newValue2 = newValue1.Replace('*', '_');
                    string newValue3 = newValue2.Replace('?', '_');
                    string newValue4 = newValue3.Replace('>', '_');
                    string newValue5 = newValue4.Replace('<', '_');
                    string newValue6 = newValue5.Replace('|', '_');
                    string newValue7 = newValue6.Replace('"', '_');
                    string newValue8 = newValue7.Replace('\\', '_');
                    string newValue9 = newValue8.Replace('/', '_');
                    string newValue10 = newValue9.Replace('\t', '_');
                    empty2 = newValue10.Replace('\n', '_');
                }
            }
            catch
            {
            }
            try
            {
                if (objMMessage.From.ToString().Length > 0)
                {
                    string input = objMMessage.From.ToString();
                    string newValue1 = input.Trim();
                    // The sender gets the same character replacement as the subject.
                    string newValue2 = newValue1.Replace(':', '_');
                    string newValue3 = newValue2.Replace('*', '_');
                    string newValue4 = newValue3.Replace('?', '_');
                    string newValue5 = newValue4.Replace('>', '_');
                    string newValue6 = newValue5.Replace('<', '_');
                    string newValue7 = newValue6.Replace('|', '_');
                    string newValue8 = newValue7.Replace('"', '_');
                    string newValue9 = newValue8.Replace('\\', '_');
                    string newValue10 = newValue9.Replace('/', '_');
                    string newValue11 = newValue10.Replace('\t', '_');
                    empty1 = newValue11.Replace('\n', '_');
                }
            }
            catch
            {
            }
            try
            {
                // Date parts are not zero-padded: day 5 and month 3 give "5" and "3", not "05" and
                // "03".
                empty3 = objMMessage.Date.Day.ToString();
                empty4 = objMMessage.Date.Month.ToString();
                empty5 = objMMessage.Date.Year.ToString();
                empty6 = objMMessage.Date.Hour.ToString();
                empty7 = objMMessage.Date.Minute.ToString();
                empty8 = objMMessage.Date.Second.ToString();
            }
            catch
            {
            }

            // Option 0 keeps only the source file's name without folder or extension, so
            // "C:\mail\msg1.eml" gives "msg1". A path with no backslash leaves the name empty.
            if (this.indexdatefolder == 0)
            {
                string empty10 = string.Empty;
                int num = sFilePathName.LastIndexOf('\\');
                if (num != -1)
                {
                    empty10 = sFilePathName.Substring(num + 1);
                    // LastIndexOf strips only the final extension, so "a.b.eml" gives "a.b".
                    int startIndex = empty10.ToString().LastIndexOf('.');
                    if (startIndex != -1)
                        empty10 = empty10.ToString().Substring(0, startIndex);
                }
                empty9 = empty10;
            }
            else if (this.indexdatefolder == 1)
                empty9 = empty2 + "_" + empty3 + "-" + empty4 + "-" + empty5;
            else if (this.indexdatefolder == 2)
                empty9 = empty1 + "_" + empty2 + "_" + empty5 + "-" + empty4 + "-" + empty3;
            else if (this.indexdatefolder == 3)
                empty9 = empty1 + "_" + empty2 + "_" + empty3 + "-" + empty4 + "-" + empty5;
            else if (this.indexdatefolder == 4)
                empty9 = empty3 + "-" + empty4 + "-" + empty5 + "_" + empty1 + "_" + empty2;
            else if (this.indexdatefolder == 5)
                empty9 = empty5 + "-" + empty4 + "-" + empty3 + "_" + empty6 + "_" + empty7 + "_" + empty8 + "_" + empty1 + "_" + empty2;
            else if (this.indexdatefolder == 6)
                empty9 = empty5 + "-" + empty4 + "-" + empty3 + "-" + empty6 + empty7;
            else if (this.indexdatefolder == 7)
                empty9 = empty1 + "_" + empty5 + "-" + empty4 + "-" + empty3 + "-" + empty6 + empty7;
            else if (this.indexdatefolder == 8)
                empty9 = empty4 + "-" + empty3 + "-" + empty5 + "_" + empty2 + "_" + empty1;
            else if (this.indexdatefolder == 9)
                empty9 = empty5 + "-" + empty4 + "-" + empty3 + "_" + empty1 + "_" + empty2;
            else if (this.indexdatefolder == 10)
                empty9 = iCount.ToString();
            // Any option value outside 0 to 10 returns an empty string.
            return empty9;
        }
    }
}
