/*
 * Describes a camera mode read from XML attributes. The optional string attributes ignore values
 * that XmlUtil.IsValidValue rejects and keep their earlier value, which is null by default. The
 * Shows and Hides lists are split into arrays by XmlUtil.Split. Their string-typed properties only
 * accept input, and code reads the arrays instead.
 */
using System;
using System.Xml.Serialization;
namespace Champion.SceneManagement
{
    public class CameraMode
    {
        [XmlAttribute("Name")]
        public string name;

        [XmlAttribute("Type")]
        public CameraSelectType type;

        private string _cameraName;
        [XmlAttribute("CameraName")]
        public string cameraName
        {
            get
            {
                // The stored name is returned only for Manual; any other type reads as empty even
                // when the XML supplied a CameraName.
                if (type == CameraSelectType.Manual)
                    return _cameraName;
                return string.Empty;
            }
            set {
                // A rejected value leaves the previous name in place rather than clearing it.
                if (XmlUtil.IsValidValue(value))
                {
                    this._cameraName = value;
                }
            }
        }

        /// <summary>
        /// Deserializing only calls the setter; serializing this object back to XML would call the
        /// getter and throw.
        /// </summary>
        [XmlAttribute("Shows")] public string _showTags
        {
            get { throw new AccessViolationException("Use showTags instead"); }
            set { showTags = XmlUtil.Split(value); }
        }

        /// <summary>
        /// Stays null when the Shows attribute is absent, because the setter above never runs.
        /// </summary>
        [XmlIgnore] public string[] showTags { get; private set; }

        [XmlAttribute("Hides")]
        public string _hideTags
        {
            get { throw new AccessViolationException("Use hideTags instead"); }
            set { hideTags = XmlUtil.Split(value); }
        }

        [XmlIgnore] public string[] hideTags { get; private set; }

        [XmlAttribute("Blur")]
        public bool blur;

        /// <summary>
        /// The parent and tween attributes below share one rule: an invalid value leaves the
        /// backing field unchanged.
        /// </summary>
        private string _ParentPlayer;
        [XmlAttribute("ParentPlayer")]
        public string parentPlayer
        {
            get { return _ParentPlayer; }
            set {
                if (XmlUtil.IsValidValue(value)) { this._ParentPlayer = value; }
            }
        }

        private string _ParentEnemy;
        [XmlAttribute("ParentEnemy")]
        public string parentEnemy
        {
            get { return _ParentEnemy; }
            set {
                if (XmlUtil.IsValidValue(value)) { this._ParentEnemy = value; }
            }
        }

        private string _ParentNpc;
        [XmlAttribute("ParentNpc")]
        public string parentNpc
        {
            get { return _ParentNpc; }
            set {
                if (XmlUtil.IsValidValue(value)) { this._ParentNpc = value; }
            }
        }


        private string _TweenIdEnter;
        [XmlAttribute("Enter")]
        public string tweenIdEnter
        {
            get { return _TweenIdEnter; }
            set {
                if (XmlUtil.IsValidValue(value)) { this._TweenIdEnter = value; }
            }
        }

        private string _TweenIdLeave;
        [XmlAttribute("Leave")]
        public string tweenIdLeave
        {
            get { return _TweenIdLeave; }
            set {
                if (XmlUtil.IsValidValue(value)) { this._TweenIdLeave = value; }
            }
        }
    }
}
