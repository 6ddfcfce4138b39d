/*
 * Holds the header fields of a symbol configuration, but only the version has a public property;
 * the other fields are reachable only from subclasses.
 */
using System;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    public class CODESYS3_HeaderInfo
    {
        protected int _version;
        protected string _symbolConfigObjectVersion;
        protected string _appname;
        protected string _devicename;
        protected string _name;

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
