/*
 * Builds a base file name for a saved email message from its subject, sender and date, or from the
 * source file path or a counter, depending on the form's indexdatefolder setting. Subject and
 * sender text are first cleaned of characters that Windows does not allow in file names. Each
 * field is read inside its own guard, so a field that fails leaves its part empty rather than
 * stopping the name.
 */
namespace QuadeRio
{
    using System;
    using System.Resources;
    using System.Windows.Forms;
    using Aspose.Email;
    using Aspose.Email.Mail;

    public partial class frmMainControl : Form
    {
        /// <summary>
        /// iCount is used only by mode 10, and sFilePathName only by mode 0. No branch appends an
        /// extension, so the caller gets a bare name.
        /// </summary>
        private string GetEmailFileName(
          MailMessage objMMessage,
          int iCount,
          string sFilePathName)
        {
            // Every part starts empty so that a part which cannot be read still concatenates. For
            // example, a failed subject in mode 1 gives "_5-3-2021".
            string strFrom = string.Empty;
            string strSubject = string.Empty;
            string strDay = string.Empty;
            string strMonth = string.Empty;
            string strYear = string.Empty;
            string strHour = string.Empty;
            string strMinute = string.Empty;
            string strSecond = string.Empty;
            string strFileName = string.Empty;
            try
            {
                // A null Subject throws here, and the empty catch keeps strSubject empty. Trimming
                // comes before replacing, so outer whitespace is dropped while inner tabs and
                // newlines become underscores.
                if (objMMessage.Subject.ToString().Length > 0)
                {
                    strSubject = objMMessage.Subject.ToString();
                    strSubject = strSubject.Trim();
                    strSubject = strSubject.Replace(':', '_');
                    strSubject = strSubject.Replace('*', '_');
                    strSubject = strSubject.Replace('?', '_');
                    strSubject = strSubject.Replace('>', '_');
                    strSubject = strSubject.Replace('<', '_');
                    strSubject = strSubject.Replace('|', '_');
                    strSubject = strSubject.Replace('"', '_');
                    strSubject = strSubject.Replace('\\', '_');
                    strSubject = strSubject.Replace('/', '_');
                    strSubject = strSubject.Replace('\t', '_');
                    strSubject = strSubject.Replace('\n', '_');
                }
            }
            catch
            {
            }
            try
            {
                // Applies the same cleaning as the subject to the sender's string form. Any angle
                // brackets or quotes in it each become an underscore.
                if (objMMessage.From.ToString().Length > 0)
                {
                    strFrom = objMMessage.From.ToString();
                    strFrom = strFrom.Trim();
                    strFrom = strFrom.Replace(':', '_');
                    strFrom = strFrom.Replace('*', '_');
                    strFrom = strFrom.Replace('?', '_');
                    strFrom = strFrom.Replace('>', '_');
                    strFrom = strFrom.Replace('<', '_');
                    strFrom = strFrom.Replace('|', '_');
                    strFrom = strFrom.Replace('"', '_');
                    strFrom = strFrom.Replace('\\', '_');
                    strFrom = strFrom.Replace('/', '_');
                    strFrom = strFrom.Replace('\t', '_');
                    strFrom = strFrom.Replace('\n', '_');
                }
            }
            catch
            {
            }
            // Date parts are not zero padded. For 5 March 2021 at 09:07:04 this gives "5", "3",
            // "2021", "9", "7" and "4", so mode 6 yields "2021-3-5-97".
            try
            {
                strDay = objMMessage.Date.Day.ToString();
                strMonth = objMMessage.Date.Month.ToString();
                strYear = objMMessage.Date.Year.ToString();
                strHour = objMMessage.Date.Hour.ToString();
                strMinute = objMMessage.Date.Minute.ToString();
                strSecond = objMMessage.Date.Second.ToString();
            }
            catch
            {
            }

            // Values 0 to 10 each select a layout. Any other value leaves the name empty.
            if (this.indexdatefolder == 0)
            {
                string strSourceName = string.Empty;
                // Only a backslash counts as a separator, so with none the name stays empty. For
                // example, "C:\mail\a.b.eml" gives "a.b.eml" here, and cutting at the last dot
                // then gives "a.b".
                int num = sFilePathName.LastIndexOf('\\');
                if (num != -1)
                {
                    strSourceName = sFilePathName.Substring(num + 1);
                    int startIndex = strSourceName.LastIndexOf('.');
                    if (startIndex != -1)
                        strSourceName = strSourceName.Substring(0, startIndex);
                }
                strFileName = strSourceName;
            }
            else if (this.indexdatefolder == 1)
                strFileName = strSubject + "_" + strDay + "-" + strMonth + "-" + strYear;
            else if (this.indexdatefolder == 2)
                strFileName = strFrom + "_" + strSubject + "_" + strYear + "-" + strMonth + "-" + strDay;
            else if (this.indexdatefolder == 3)
                strFileName = strFrom + "_" + strSubject + "_" + strDay + "-" + strMonth + "-" + strYear;
            else if (this.indexdatefolder == 4)
                strFileName = strDay + "-" + strMonth + "-" + strYear + "_" + strFrom + "_" + strSubject;
            else if (this.indexdatefolder == 5)
                strFileName = strYear + "-" + strMonth + "-" + strDay + "_" + strHour + "_" + strMinute + "_" + strSecond + "_" + strFrom + "_" + strSubject;
            else if (this.indexdatefolder == 6)
                strFileName = strYear + "-" + strMonth + "-" + strDay + "-" + strHour + strMinute;
            else if (this.indexdatefolder == 7)
                strFileName = strFrom + "_" + strYear + "-" + strMonth + "-" + strDay + "-" + strHour + strMinute;
            else if (this.indexdatefolder == 8)
                strFileName = strMonth + "-" + strDay + "-" + strYear + "_" + strSubject + "_" + strFrom;
            else if (this.indexdatefolder == 9)
                strFileName = strYear + "-" + strMonth + "-" + strDay + "_" + strFrom + "_" + strSubject;
            else if (this.indexdatefolder == 10)
                strFileName = iCount.ToString();
            return strFileName;
        }
    }
}
