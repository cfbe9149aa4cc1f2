/*
 * Pairs a PullUpType with a display name, and both are fixed once the constructor has run.
 */
namespace ScoutConfig.PetrolX.Views
{
    public class PullUpInfo
    {
        public PullUpInfo(PullUpType id, string name)
        {
            Id = id;
            Name = name;
        }

        public PullUpType Id { get; private set; }

        public string Name { get; private set; }
    }
}
