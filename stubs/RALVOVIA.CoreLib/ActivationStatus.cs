// Stand-in for the maker's shared library RALVOVIA.CoreLib (not in the repo): the licence states
// the programs name. The engine casts the licence service's LanraRiaComm.ActivationStatus by
// number, so 0-6 line up with it (NotActivated, Activated, Abused, Retired, Expired, Temp,
// DoesNotExist); the rest are the programs' own states.
namespace RALVOVIA.CoreLib
{
    public enum ActivationStatus
    {
        NotActivated = 0,
        Activated = 1,
        LicenseAbused = 2,
        LicenseRetired = 3,
        TrialExpired = 4,
        Registered = 5,
        ResettedByCustomerCareService = 6,
        NotActivatedCounterParty = 7,
        Full = 8,
        NoNetworkNoLocalCopy = 9,
        CannotDecideActivationStatus = 10,
        Unknown = 11,
    }
}
