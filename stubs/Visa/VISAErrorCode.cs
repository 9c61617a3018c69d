// Stand-in: the VISA status code enum the drivers compare against (TalterioScope); the member used.
public enum VISAErrorCode
{
    VI_SUCCESS = 0
}
