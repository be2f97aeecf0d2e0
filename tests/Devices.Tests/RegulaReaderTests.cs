using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.InputDevices.BarcodeScaners;
using QuaneRen.Globals;
using READERDEMO;
using Xunit;

namespace Devices.Tests
{
	/// <summary>
	/// 114's Regula reader through 051's event provider and the READERDEMO stand-in, which takes each
	/// document's field analysis from an XML file dropped into its folder.
	/// </summary>
	public class RegulaReaderTests
	{
		private const int FieldAnalysis = 15;
		private const string Driver = "8A1C09DE-C627-4E7C-9D50-1D521ABDA1DE";

		private static string Field(eVisualFieldType type, string element, string value)
		{
			// The field type goes in as the enum's integer, and the element name (Field_MRZ or
			// Field_Barcode here) decides where the value sits.
			return "<Document_Field_Analysis_Info><Type>" + (int)type + "</Type><" + element + ">" + value + "</" + element + "></Document_Field_Analysis_Info>";
		}

		private static string Document(params string[] fields)
		{
			// The yyMMdd date format matches the dates the tests write with ToString("yyMMdd"),
			// for example "850315".
			return "<Document><DateFormat>yyMMdd</DateFormat>" + string.Concat(fields) + "</Document>";
		}

		/// <summary>Opens the driver on its own results folder with the given mode and expiry check.</summary>
		private static IBarcodeScaner Open(string mode, string checkExpDate, out string folder)
		{
			// A new folder per call keeps one test's result files from reaching another test's
			// reader, and the variable is set before the driver is fetched and opened.
			folder = Path.Combine(Path.GetTempPath(), "readerdemo-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("READERDEMO_RESULTS", folder);
			IBarcodeScaner reader = (IBarcodeScaner)DeviceInfo.GetDriver(DeviceType.BarcodeScaner, Driver);
			// The array is read, changed and assigned back whole: index 1 takes the mode and index
			// 2 the expiry check.
			Parameter[] parameters = reader.Parameters;
			parameters[1].StringValue = mode;
			parameters[2].StringValue = checkExpDate;
			reader.Parameters = parameters;
			reader.Open(reader.DefaultPort, string.Empty);
			return reader;
		}

		/// <summary>Drops a document as the reader's result and polls the driver as the till does.</summary>
		private static string Scan(IBarcodeScaner reader, string folder, string document)
		{
			List<string> messages = new List<string>();
			StringDataInputedEventHandler handler = (sender, e) => messages.Add(e.Message);
			reader.StringDataInputed += handler;
			// The document is written under a .tmp name and only then moved to "15.xml", so a file
			// with the watched name never appears half written.
			string dropped = Path.Combine(folder, "document.tmp");
			SpinWait.SpinUntil(() => Directory.Exists(folder), 10000);
			File.WriteAllText(dropped, document);
			File.Move(dropped, Path.Combine(folder, FieldAnalysis + ".xml"));
			// The SpinUntil result is not checked: after a timeout the list is empty and
			// Assert.Single fails. The handler is removed so that a second Scan on the same reader
			// gets a fresh list.
			SpinWait.SpinUntil(() => { reader.CheckMessage(); return messages.Count > 0; }, 10000);
			reader.StringDataInputed -= handler;
			Assert.Single(messages);
			return messages[0];
		}

		[Fact]
		public void FullModeSendsTaggedFieldsOfTheScannedDocument()
		{
			string folder;
			IBarcodeScaner reader = Open("Полный", "Нет", out folder);
			Assert.True(reader.IsOpened);
			string message = Scan(reader, folder, Document(
				Field(eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER, "Field_MRZ", "4509123456"),
				Field(eVisualFieldType.RCCF_IC_FULL_SURNAME, "Field_MRZ", "IVANOV"),
				Field(eVisualFieldType.RCCF_IC_FULL_CITIZEN_BIRTHDAY, "Field_MRZ", "850315"),
				Field(eVisualFieldType.RCCF_IC_FULL_CITIZEN_FIRST_NAME, "Field_MRZ", "IVAN"),
				Field(eVisualFieldType.RCCF_PDF417_RUFMSMIGRATIONN_CARD_INDIVIDUAL_REGNUMBER, "Field_Barcode", "770012345"),
				Field(eVisualFieldType.RCCF_PDF417_RUFMSMIGRATION_CARD_ORGANIZATION_REGNUMBER, "Field_Barcode", "AB0123")));
			// Each field comes out as tag:value followed by '|'. The birthday given in the
			// document is not in the expected message, and "AB0123" is expected as "AB123".
			Assert.Equal("48:4509123456|49:IVANOV|50:IVAN|51:770012345|68:AB123|", message);
			reader.Close();
			Assert.False(reader.IsOpened);
		}

		[Fact]
		public void PassportNumberModeSendsTheBareNumberAndAnExpiredPassportOnlyTheMarker()
		{
			string folder;
			IBarcodeScaner reader = Open("Номер паспорта", "Да", out folder);
			string valid = Document(
				Field(eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER, "Field_MRZ", "4509123456"),
				Field(eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO, "Field_MRZ", DateTime.Today.ToString("yyMMdd")));
			// A passport valid until today passes and gives the bare number, while one that ran
			// out yesterday gives only "ExpDate".
			Assert.Equal("4509123456", Scan(reader, folder, valid));

			string expired = Document(
				Field(eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER, "Field_MRZ", "4509123456"),
				Field(eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO, "Field_MRZ", DateTime.Today.AddDays(-1).ToString("yyMMdd")));
			Assert.Equal("ExpDate", Scan(reader, folder, expired));
		}

		[Fact]
		public void SaManagerModeNamesTheFieldsAndWritesDatesAsDayMonthYear()
		{
			string folder;
			IBarcodeScaner reader = Open("МТП", "Нет", out folder);
			string message = Scan(reader, folder, Document(
				Field(eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER, "Field_MRZ", "4509123456"),
				Field(eVisualFieldType.RCCF_IC_FULL_SURNAME, "Field_MRZ", "IVANOV"),
				Field(eVisualFieldType.RCCF_IC_FULL_CITIZEN_BIRTHDAY, "Field_MRZ", "850315"),
				Field(eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO, "Field_MRZ", "010501")));
			// The yyMMdd dates are rewritten as day.month.year: 850315 becomes 15.03.1985, and
			// 010501 becomes 01.05.2001.
			Assert.Equal("Document_Number:4509123456|Surname:IVANOV|Date_of_Birth:15.03.1985|Date_of_Expiry:01.05.2001|", message);
		}
	}
}
