/*
 * Holds one pop-up notice: its text, icon, sound and priority come from the notification table for
 * its id, and its count chooses singular or plural text. A notice that was created is handed to
 * UIManager by Notify for queuing.
 */
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;

namespace Champion.UI
{
    public class Notification
    {
        public static readonly float DefaultDuration = 1.0f;

        public string id { get; private set; }
        public string icon { get; private set; }
        public string title { get; private set; }
        public string text { get; private set; }
        public int priority { get; private set; }
        public bool isTexture { get; private set; }
        public string audioName { get; private set; }
        public int count { get; private set; }

        /// <summary>
        /// Private so that every notice is built through Create, which fills it from the table.
        /// </summary>
        private Notification(string id)
        {
            this.id = id;
        }

        public static Notification Create(string id)
        {
            return Create(id, 1, true);
        }
        /// <summary>
        /// Without table data only id and count are set, with priority 0 and no title or text; if
        /// isCount is false, text stays unset.
        /// </summary>
        public static Notification Create(string id, int count, bool isCount = true)
        {
            Notification item = new Notification(id);

            NotificationData data = NotificationTable.Get(id);
            if (data != null)
            {
                StringTable stringTable = StringTable.Instance;
                if (stringTable.IsExist(data.titleId))
                {
                    string title = stringTable.GetItem(data.titleId);
                    item.SetTitle(title);
                }
                if (isCount == true)
                {
                    // Plural wording is used only when count is above 1 and a plural id exists:
                    // count 3 with no plural id falls back to the singular id.
                    bool plural = count > 1;
                    string text = data.textIdSingular;
                    if (plural == true && stringTable.IsExist(data.textIdPlural))
                    {
                        text = data.textIdPlural;
                    }

                    if (stringTable.IsExist(text))
                    {
                        string content = stringTable.Format(text, count);
                        item.SetText(content);
                    }
                }
                // Table icons are always treated as names, not textures; Merge can overwrite this
                // with SetIcon.
                item.SetIcon(data.iconName, false);
                item.SetAudioName(data.audioName);
                item.SetPriority(data.priority);
            }
            item.count = count;

            return item;
        }

        public void SetIcon(string name, bool texture)
        {
            icon = name;
            isTexture = texture;
        }
        public void SetTitle(string title)
        {
            this.title = title;
        }
        public void SetText(string text)
        {
            this.text = text;
        }
        public void SetPriority(int priority)
        {
            this.priority = priority;
        }
        public void SetAudioName(string name)
        {
            audioName = name;
        }

        public void Notify()
        {
            if (UIManager.available == true)
                UIManager.instance.Add(this);
        }
    }
}
