/*
 * Stand-in for the device's Pocket Outlook contacts (Microsoft.WindowsMobile.PocketOutlook), kept
 * in memory for the life of the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        private static readonly ContactFolder contacts = new ContactFolder();

        public ContactFolder Contacts
        {
            get { return contacts; }
        }

        /// <summary>Ends the session; the contacts stay for the life of the process.</summary>
        public void Dispose()
        {
        }
    }

    public class ContactFolder
    {
        private readonly ContactCollection items = new ContactCollection();

        public ContactCollection Items
        {
            get { return items; }
        }
    }

    public class ContactCollection
    {
        private readonly List<Contact> contacts = new List<Contact>();

        public Contact this[int index]
        {
            get { return contacts[index]; }
        }

        /// <summary>The index of the first contact whose property has the value; -1 when none has.</summary>
        public int Find(PropertyDescriptor property, object value)
        {
            return contacts.FindIndex(delegate(Contact c) { return object.Equals(property.GetValue(c), value); });
        }

        /// <summary>A new contact, stored by its Update.</summary>
        public Contact AddNew()
        {
            return new Contact(this);
        }

        internal void Store(Contact contact)
        {
            if (!contacts.Contains(contact))
                contacts.Add(contact);
        }
    }

    public class Contact
    {
        private readonly ContactCollection collection;

        internal Contact(ContactCollection collection)
        {
            this.collection = collection;
        }

        public string FileAs { get; set; }

        public string MobileTelephoneNumber { get; set; }

        public void Update()
        {
            collection.Store(this);
        }
    }
}
