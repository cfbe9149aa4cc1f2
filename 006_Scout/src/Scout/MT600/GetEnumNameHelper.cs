/*
 * Returns the DescriptionAttribute text of an enum value's member, or the plain name when the
 * member has none; undefined numbers and combined flag values match no member and come back as
 * ToString output.
 */
using System;
using System.ComponentModel;

namespace Scout.MT600
{
    public static class GetEnumNameHelper
    {
        public static String GetEnumName(this Enum eEnum)
        {
            System.Type type = eEnum.GetType();
            string name = eEnum.ToString();
            System.Reflection.MemberInfo[] memInfo = type.GetMember(name);
            if (memInfo == null || memInfo.Length == 0)
                return eEnum.ToString();
            object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attrs.Length > 0 ? ((DescriptionAttribute) attrs[0]).Description : name;
        }
    }
}
