using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Коды событий обмена данными с терминалом (номер кода - в имени):
	/// 0300-0499 и 0700-0899 сообщения, 0500-0599 и 0900-1099 ошибки,
	/// 0600-0699 и 1100-1299 предупреждения. Здесь только границы диапазонов.
	/// </summary>
	public enum MPLogEvents
	{
		Log_0300_DataBase_File_Creation = 300,
		Log_0499_Unknown_Received_File = 499,
		Err_0500_Receive_File_Absent = 500,
		Err_0599_Unknown_DataSync_Error = 599,
		Warn_0600_DataBase_File_Creation = 600,
		Warn_0699_DataBase_File_Empty = 699,
		Log_0700_File_Send_Error = 700,
		Log_0899_Client_Update_Time = 899,
		Err_0900_File_Send_Fatal_Error = 900,
		Err_1099_File_Receive_Fatal_Error = 1099,
		Warn_1100_File_Receive_Critical_Error = 1100,
		Warn_1299_Incomplete_Data_Exchange = 1299,
	}
}
