// Stand-in for Windows Mobile's Pocket Outlook library (Microsoft.WindowsMobile.PocketOutlook), which exists
// only on the device: the members the project calls. The device's mail store is a folder: its one account
// writes each message it sends as an .eml file into the store's Outbox folder, and Contacts.txt lists the
// contacts (one a line: "Name <address>" or a bare address). The store is $POCKETOUTLOOK_STORE, else
// ~/.pocketoutlook.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        public static string StoreFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("POCKETOUTLOOK_STORE");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pocketoutlook");
                return folder;
            }
        }

        /// <summary>
        /// The account list is fixed here: each get builds a new collection holding only the one
        /// account named "ActiveSync". On a device, the list holds the accounts set up on it.
        /// </summary>
        public EmailAccountCollection EmailAccounts
        {
            get
            {
                EmailAccountCollection accounts = new EmailAccountCollection();
                accounts.Add(new EmailAccount("ActiveSync", Path.Combine(StoreFolder, "Outbox")));
                return accounts;
            }
        }

        /// <summary>The contacts of the store's Contacts.txt (none when it is missing).</summary>
        public List<Contact> Contacts
        {
            // Here the contacts come as a plain list, read afresh from the file on every get. On a
            // device this property is the contacts folder, and its Items collection holds the
            // contacts.
            get
            {
                List<Contact> contacts = new List<Contact>();
                string file = Path.Combine(StoreFolder, "Contacts.txt");
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                        if (line.Trim().Length != 0)
                            contacts.Add(Contact.Parse(line.Trim()));
                return contacts;
            }
        }

        /// <summary>
        /// This does nothing in the stub. The device's OutlookSession releases the resources it
        /// holds on the Pocket Outlook store.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class EmailAccountCollection : List<EmailAccount>
    {
    }

    public class EmailAccount
    {
        private string mName;
        private string mOutbox;

        internal EmailAccount(string name, string outbox)
        {
            mName = name;
            mOutbox = outbox;
        }

        public string Name
        {
            get { return mName; }
        }

        /// <summary>Writes the message as an RFC 822 file into the outbox.</summary>
        public void Send(EmailMessage message)
        {
            Directory.CreateDirectory(mOutbox);
            List<string> to = new List<string>();
            foreach (Recipient r in message.To)
                to.Add(r.ToString());

            StringBuilder eml = new StringBuilder();
            eml.Append("From: ").Append(mName).Append("\r\n");
            eml.Append("To: ").Append(string.Join(", ", to.ToArray())).Append("\r\n");
            eml.Append("Subject: ").Append(EncodeHeader(message.Subject)).Append("\r\n");
            eml.Append("Date: ").Append(DateTime.Now.ToString("ddd, dd MMM yyyy HH:mm:ss ", System.Globalization.CultureInfo.InvariantCulture))
               .Append(DateTime.Now.ToString("zzz").Replace(":", "")).Append("\r\n");
            eml.Append("MIME-Version: 1.0\r\n");
            eml.Append("Content-Type: text/plain; charset=utf-8\r\n");
            eml.Append("Content-Transfer-Encoding: 8bit\r\n\r\n");
            eml.Append((message.BodyText ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n")).Append("\r\n");

            string file = Path.Combine(mOutbox, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".eml");
            File.WriteAllText(file, eml.ToString(), new UTF8Encoding(false));
        }

        private static string EncodeHeader(string text)
        {
            text = text ?? "";
            foreach (char c in text)
                if (c > 126 || c < 32)
                    return "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "?=";
            return text;
        }
    }

    public class EmailMessage
    {
        private RecipientCollection mTo = new RecipientCollection();

        public RecipientCollection To
        {
            get { return mTo; }
        }

        public string Subject { get; set; }

        public string BodyText { get; set; }
    }

    public class RecipientCollection : List<Recipient>
    {
    }

    public class Recipient
    {
        private string mAddress;

        public Recipient(string address)
        {
            mAddress = address;
        }

        public override string ToString()
        {
            return mAddress;
        }
    }

    public class Contact
    {
        public string FileAs { get; set; }

        public string Email1Address { get; set; }

        /// <summary>Reads "Name &lt;address&gt;" or a bare address.</summary>
        internal static Contact Parse(string line)
        {
            Contact c = new Contact();
            int lt = line.LastIndexOf('<');
            if (lt >= 0 && line.EndsWith(">"))
            {
                c.FileAs = line.Substring(0, lt).Trim().Trim('"');
                c.Email1Address = line.Substring(lt + 1, line.Length - lt - 2).Trim();
            }
            else
                c.Email1Address = line;
            if (string.IsNullOrEmpty(c.FileAs))
                c.FileAs = c.Email1Address;
            return c;
        }

        public override string ToString()
        {
            return FileAs == Email1Address ? Email1Address : FileAs + " <" + Email1Address + ">";
        }
    }
}
