/*
 * Keys of scheduler records, internal and numbered from zero in declaration order.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    enum SchedulerRecordKeys
    {
        StartAtTime,	
        StartAtDay,		
        PeriodValue,	
        PeriodType,		
        DayStartFrom,	
        ArchiveDays
    }
}
