/*
 * Specializes DriverTagData to create CODESYS3_TagFile objects with the Unicode flag, and sets
 * _ModelMasking to 127 both in the constructor and after every base Load.
 */
using System;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    public class CODESYS3_DriverTagData : DriverTagData
    {
        public CODESYS3_DriverTagData(uint MyPlcCode, bool UseUnicode, DriverProperty dp) : base(MyPlcCode, UseUnicode, dp)
        {
            _ModelMasking = 127;
        }

        public override TagFile NewTagFileHelper()
        {
            return new CODESYS3_TagFile(_UseUnicode);
        }

        public override uint Load(ref byte[] Buffer, int StartPos, uint Size)
        {
            uint res = base.Load(ref Buffer, StartPos, Size);
            // This is set again after base.Load, so the value is 127 whatever the loaded buffer
            // held; the base result is returned unchanged.
            _ModelMasking = 127;

            return res;
        }
    }
}
