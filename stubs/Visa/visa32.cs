// Stand-in for the classic visa32 P/Invoke class (over visa32.dll); the members called, handed on
// to VisaStandIn (TCP instruments only, see VisaStandIn.cs).
using System.Text;

public static class visa32
{
    public const int VI_SUCCESS = VisaStandIn.VI_SUCCESS;
    public const short VI_TRUE = 1;
    public const short VI_FALSE = 0;
    public const int VI_ATTR_TCPIP_KEEPALIVE = VisaStandIn.VI_ATTR_TCPIP_KEEPALIVE;
    public const int VI_ATTR_TMO_VALUE = VisaStandIn.VI_ATTR_TMO_VALUE;
    public const int VI_ATTR_SEND_END_EN = VisaStandIn.VI_ATTR_SEND_END_EN;
    public const int VI_ATTR_TERMCHAR = VisaStandIn.VI_ATTR_TERMCHAR;
    public const int VI_ATTR_TERMCHAR_EN = VisaStandIn.VI_ATTR_TERMCHAR_EN;

    public static int viOpenDefaultRM(out int sesn)
    {
        return VisaStandIn.OpenDefaultRM(out sesn);
    }

    public static int viOpen(int sesn, string viDesc, int mode, int timeout, out int vi)
    {
        return VisaStandIn.Open(sesn, viDesc, mode, timeout, out vi);
    }

    public static int viClose(int vi)
    {
        return VisaStandIn.Close(vi);
    }

    public static int viClear(int vi)
    {
        return VisaStandIn.Clear(vi);
    }

    public static int viSetAttribute(int vi, int attrName, int attrValue)
    {
        return VisaStandIn.SetAttribute(vi, attrName, attrValue);
    }

    public static int viSetAttribute(int vi, int attrName, short attrValue)
    {
        return VisaStandIn.SetAttribute(vi, attrName, attrValue);
    }

    public static int viGetAttribute(int vi, int attrName, out byte attrValue)
    {
        int value;
        int status = VisaStandIn.GetAttribute(vi, attrName, out value);
        attrValue = (byte)value;
        return status;
    }

    public static int viRead(int vi, byte[] buffer, int count, out int retCount)
    {
        return VisaStandIn.Read(vi, buffer, count, out retCount);
    }

    public static int viRead(int vi, out string asciiResults, int count)
    {
        byte[] buffer = new byte[count];
        int retCount;
        int status = VisaStandIn.Read(vi, buffer, count, out retCount);
        asciiResults = Encoding.ASCII.GetString(buffer, 0, retCount);
        return status;
    }

    public static int viWrite(int vi, byte[] buffer, int count, out int retCount)
    {
        return VisaStandIn.Write(vi, buffer, count, out retCount);
    }

    public static int viFindRsrc(int sesn, string expr, out int findList, out int retCount, StringBuilder desc)
    {
        return VisaStandIn.FindRsrc(sesn, expr, out findList, out retCount, desc);
    }

    public static int viFindNext(int findList, StringBuilder desc)
    {
        return VisaStandIn.FindNext(findList, desc);
    }
}
