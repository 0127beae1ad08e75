/*
 * Wraps one enum member as its type's full name, member name and display text, so it can be
 * XML-serialized, sorted by display text and bound to list controls. T is not serialized, so after
 * deserialization its getter falls back to resolving the type from TypeFullName. Object and Key
 * are recomputed from T, TypeFullName and Name on every read, which means changing Name changes
 * both.
 */
using System;
using System.Xml.Serialization;

namespace OurResManager
{
    [Serializable]
    public class EnumData : IComparable
    {
        public EnumData()
        { }

        /// <summary>
        /// Display starts out equal to the member name; the resource loaders later overwrite it
        /// with localized text.
        /// </summary>
        public EnumData(Type t, string name)
        {
            this.T = t;
            this.TypeFullName = t.FullName;
            this.Display = this.Name = name;
        }

        public EnumData(Type t, string name, string display)
        {
            this.T = t;
            this.TypeFullName = t.FullName;
            this.Name = name;
            this.Display = display;
        }

        public string TypeFullName
        {
            get
            {
                return mTypeFullName;
            }
            set
            {
                mTypeFullName = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public string Display
        {
            get
            {
                return mDisplay;
            }
            set
            {
                mDisplay = value;
            }
        }

        [XmlIgnore]
        public Type T
        {
            get
            {
                if (mT != null)
                {
                    return mT;
                }
                else
                {
                    // Type.GetType with throwOnError true throws rather than returning null when
                    // the name does not resolve.
                    return Type.GetType(mTypeFullName, true);
                }
            }
            set
            {
                mT = value;
            }
        }

        [XmlIgnore]
        public object Object
        {
            get
            {
                try
                {
                    // Any failure here is caught and turned into null, including an unknown name,
                    // a null Name or a type that cannot be resolved.
                    mObject = Enum.Parse(T, Name);
                    return mObject;
                }
                catch
                {
                    return null;
                }
            }
        }

        [XmlIgnore]
        public string Key
        {
            get
            {
                // For type A.Color and Name Red this gives "A.Color.Red", the same key format the
                // resource lookups use.
                mKey = string.Format("{0}.{1}", TypeFullName, Name);
                return mKey;
            }
        }

        string mTypeFullName;
        string mName;
        string mDisplay;
        Type mT;
        object mObject;
        string mKey;

        public override string ToString()
        {
            return Name;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            EnumData enumData = obj as EnumData;
            // A null Display makes this item compare as greater; otherwise the order is the
            // culture-sensitive string order of Display.
            if (this.Display == null) return 1;
            return this.Display.CompareTo(enumData.Display);
        }

        #endregion
    }
}
