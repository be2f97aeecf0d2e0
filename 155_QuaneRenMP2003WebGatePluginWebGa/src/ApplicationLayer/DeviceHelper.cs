/*
 * Wraps DeviceInfo driver lookups and builds a device's effective parameter list by laying a
 * serialized settings string over cloned default parameters. Defaults are never changed: each
 * non-null default is cloned, and only the clones take values from the string. Bad pairs and bad
 * values are logged or skipped rather than thrown, so a result is always returned once the string
 * has been split.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer
{
    using QuaneRen.Devices;
    using QuaneRen.Globals;
    using System.Collections.Generic;

    internal class DeviceHelper
    {
        public static IDevice GetDevice( DeviceType deviceType, string name )
        {
            return DeviceInfo.GetDriver( deviceType, name );
        }

        public static IDevice[] GetDevices( DeviceType deviceType )
        {
            return DeviceInfo.GetDrivers( deviceType );
        }

        public static List<Parameter> GetDeviceParameters( List<Parameter> defaultParameters, string strParameters )
        {
            // Null defaults give an empty list; strParameters gets no null check, so it is split
            // only when there are defaults.
            if ( defaultParameters == null )
            {
                return new List<Parameter>();
            }

            Dictionary<int, string> parametersDictionary = new Dictionary<int, string>();
            string[] kvParameters = strParameters.Split( new char[] { '\u0003' }, System.StringSplitOptions.RemoveEmptyEntries );
            foreach ( string kv in kvParameters )
            {
                string[] keyValue = kv.Split( new char[] { '\u001F' }, System.StringSplitOptions.RemoveEmptyEntries );

                // Because empty entries are removed, a pair with an empty key or value splits into
                // one part and is dropped here.
                if ( keyValue.Length == 2 )
                {
                    try
                    {
                        // A non-integer key, or a key that repeats, throws; the exception is
                        // logged and the pair is skipped, so the first occurrence of a key wins.
                        parametersDictionary.Add( int.Parse( keyValue[ 0 ].Trim() ), keyValue[ 1 ].Trim() );
                    }
                    catch ( System.Exception ex )
                    {
                        Log.Write( ex, null );
                    }
                }
            }

            List<Parameter> resultList = new List<Parameter>();

            foreach ( Parameter parameter in defaultParameters )
            {
                if ( parameter != null )
                {
                    // Cloning keeps the caller's default objects unchanged, and null defaults are
                    // left out of the result.
                    resultList.Add( ( Parameter )parameter.Clone() );
                }
            }

            foreach ( Parameter parameter in resultList )
            {
                if ( parameter == null )
                {
                    continue;
                }

                try
                {
                    if ( parametersDictionary.ContainsKey( parameter.Key ) )
                    {
                        string parameterValue = parametersDictionary[ parameter.Key ];

                        switch ( parameter.Type )
                        {
                            case Parameter.ParametrType.String:
                            case Parameter.ParametrType.Password:
                                // String and Password types take the text as it is, and a value
                                // that is empty after trimming becomes string.Empty.
                                parameter.StringValue = ( string.IsNullOrEmpty( parameterValue.Trim() ) ) ? string.Empty : parameterValue;
                                break;
                            default:
                                int intValue;
                                // Every other type is parsed as an int; empty or non-numeric text
                                // leaves the clone's default IntValue in place.
                                if ( !string.IsNullOrEmpty( parameterValue.Trim() ) && int.TryParse( parameterValue, out intValue ) )
                                {
                                    parameter.IntValue = intValue;
                                }
                                break;
                        }
                    }
                }
                catch ( System.Exception ex )
                {
                    Log.Write( ex, null );
                }
            }

            return resultList;
        }
    }
}
