/*
 * Deployment environments; LoadConfig picks one from the config file's APP_ENV key, ignoring case.
 */
namespace AIProofread.Action
{
    public enum AppEnvironment
    {
        Dev,
        Test,
        Prod
    }
}
