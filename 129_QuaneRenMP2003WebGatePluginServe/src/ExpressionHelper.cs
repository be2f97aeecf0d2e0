/*
 * Static properties that each build a new ServerMonitorLOperand, pairing an expression name with a
 * "table.column" reference, a database type and a size. The operands cover three tables: client
 * activity, client sync activity and the system log. Area ids and event codes are Int32 with size
 * 4. Event times are strings with size 14, so ParseValue hands their text back unparsed. Every
 * read of a property creates a fresh instance, so callers never share or change one operand
 * object.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants
{
    public static class ExpressionHelper
    {
        public static QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits.LOperand ClientEventAreaIdOperand
        {
            get
            {
                // The name string is the first constructor argument, and the table name and column
                // are joined into one dotted reference by the constructor.
                return new ServerMonitorLOperand("ClientEventAreaId", SyncConst.ClientActivity.TableName, SyncConst.ClientActivity.SAreaID, System.Data.DbType.Int32, 4);
            }
        }

        public static QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits.LOperand ClientEventCodeOperand
        {
            get
            {
                return new ServerMonitorLOperand("ClientEventCode", SyncConst.ClientActivity.TableName, SyncConst.ClientActivity.EventCode, System.Data.DbType.Int32, 4);
            }
        }

        public static QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits.LOperand ClientEventTimeOperand
        {
            get
            {
                // Typed as String rather than a date, so ParseValue returns the input text
                // unchanged instead of converting it.
                return new ServerMonitorLOperand("ClientEventTime", SyncConst.ClientActivity.TableName, SyncConst.ClientActivity.EventTime, System.Data.DbType.String, 14);
            }
        }

        public static QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits.LOperand ClientDirectoryEventAreaIdOperand
        {
            get
            {
                // The directory operands point at the sync activity table rather than the client
                // activity table, using columns of the same kinds.
                return new ServerMonitorLOperand("ClientDirectoryEventAreaId", SyncConst.ClntSyncActivity.TableName, SyncConst.ClntSyncActivity.SAreaID, System.Data.DbType.Int32, 4);
            }
        }

        public static QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits.LOperand ClientDirectoriesEventCodeOperand
        {
            get
            {
                return new ServerMonitorLOperand("ClientDirectoryEventCode", SyncConst.ClntSyncActivity.TableName, SyncConst.ClntSyncActivity.EventCode, System.Data.DbType.Int32, 4);
            }
        }

        public static QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits.LOperand ClientDirectoriesEventTimeOperand
        {
            get
            {
                return new ServerMonitorLOperand("ClientDirectoryEventTime", SyncConst.ClntSyncActivity.TableName, SyncConst.ClntSyncActivity.EventTime, System.Data.DbType.String, 14);
            }
        }

        public static QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits.LOperand SystemEventAreaIdOperand
        {
            get
            {
                // Only the area id and event code are built for the system log; no time operand is
                // defined for it.
                return new ServerMonitorLOperand("SystemEventAreaId", SyncConst.SysLog.TableName, SyncConst.SysLog.SAreaID, System.Data.DbType.Int32, 4);
            }
        }

        public static QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits.LOperand SystemEventCodeOperand
        {
            get
            {
                return new ServerMonitorLOperand("SystemEventCode", SyncConst.SysLog.TableName, SyncConst.SysLog.EventCode, System.Data.DbType.Int32, 4);
            }
        }
    }
}
