/*
 * Declares action and state enums for clients, connection services and the services as a whole.
 * Only MDSServicesState pins its members to the numbers 0 to 3.
 */
namespace QuaneRen.MP2003.MobileDataServer
{
    public enum MDSClientAction
    {
        Add,
        Remove,
        Replace
    }

    public enum MDSConnectionServiceAction
    {
        StartAll,
        StopAll,
        Add,
        Remove,
        Start,
        Stop
    }

    public enum MDSServicesState
    {
         Starting = 0,
         Started = 1,
         Stoping = 2,
         Stoped = 3
    }

}
