/*
 * Names the four license pages: login, summary, attach and about.
 */
namespace BRIVATRA.Server.UserAccountNew
{
    public enum LicensePage { Login, Summary, Attach, About };
}
