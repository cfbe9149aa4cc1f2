/*
 * Picks a profile repairer from a single string. XML text, or a path ending in "profile", gets the
 * single-profile repairer. A path ending in "xml" gets the collection repairer. Anything else
 * yields null.
 */
namespace Scout.Common.ProfileRepairer
{
    public class ProfileRepairerFactory
    {
        public static Repairer CreateRepairer(string criterion)
        {
            ProfileType type = DefineProfileType(criterion);

            Repairer repairer = null;

            switch (type)
            {
                case ProfileType.VehicleProfile:
                    repairer = new VehicleProfileRepairer(criterion);
                    break;
                case ProfileType.VehicleProfileCollection:
                    repairer = new VehicleProfileCollectionRepairer(criterion);
                    break;                
            }

            return repairer;
        }

        private static ProfileType DefineProfileType(string criterion)
        {
            ProfileType type = ProfileType.None;

            if (criterion.EndsWith("profile") || criterion.StartsWith("<"))
            {
                type = ProfileType.VehicleProfile;
            }

            // This check runs last, so an "xml" suffix wins even over a leading "<". Matching is
            // case-sensitive, and a null criterion throws NullReferenceException.
            if (criterion.EndsWith("xml"))
            {
                type = ProfileType.VehicleProfileCollection;
            }

            return type;
        }
    }
}
