/*
 * Holds one notification's id, title, message and fire time, and converts it to and from a text
 * form joined by DATA_SPLITTER.
 */
using System;
using System.Text;

public class LocalNotificationTemplate
{
    #region Fields

    int _id;

    string _title;

    string _message;

    public LocalNotificationTemplate(string data)
    {
        // Expects the plain joined text, not Base64, so a SerializedString value must be decoded
        // first. The fields are id, title, message, then fire time in ticks.
        string[] parts = data.Split(new string[] { DATA_SPLITTER }, StringSplitOptions.None);
        _id = Convert.ToInt32(parts[0]);
        _title = parts[1];
        _message = parts[2];
        _fireDate = new DateTime(Convert.ToInt64(parts[3]));
    }

    public LocalNotificationTemplate(int nId, string ttl, string msg, DateTime date)
    {
        this._id = nId;
        this._title = ttl;
        this._message = msg;
        this._fireDate = date;
    }

    public int id
    {
        get
        {
            return _id;
        }
    }

    public string title
    {
        get
        {
            return _title;
        }
    }

    public string message
    {
        get
        {
            return _message;
        }
    }

    public DateTime fireDate
    {
        get
        {
            return _fireDate;
        }
    }

    public string SerializedString
    {
        get
        {
            // For id 5, title "a" and message "b", the joined text is "5|||a|||b|||" plus the
            // ticks; it is then UTF-8 encoded and converted to Base64.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(id.ToString() + DATA_SPLITTER + title + DATA_SPLITTER + message + DATA_SPLITTER + fireDate.Ticks.ToString()));
        }
    }

    DateTime _fireDate;

    const string DATA_SPLITTER = "|||";

    public bool IsFired
    {
        get
        {
            // Compares against local DateTime.Now, so fireDate is read as a local time.
            return DateTime.Now.Ticks > fireDate.Ticks;
        }
    }

    #endregion
}
