/*
 * Translates directory data between a front MP database and a back external database, following an
 * exchange mask kept in a typed DataSet that is loaded from and saved to XML. One MaskParser
 * instance holds one open mask: Open replaces it, the editing methods change its rows in place,
 * and Save writes it back. On receive, CreateEmptyDirForRead builds the target table,
 * GetSQLForRead turns a directory request into a select on the linked back table, and
 * ParseTableForRead maps each fetched batch into front rows; fixed directories skip the back and
 * come from GetFixedValues. On send, GetDirsForWrite lists the target tables, and
 * CreateEmptyDirForWrite, ParseTableForWrite and GetSQLForWrite shape the rows and build the
 * insert. All value conversion goes through ConvertValue and ValueToString, which use invariant
 * culture so that mask text reads back the same on any machine.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;

using QuaneRen.Globals.DataGridStyles;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using SyncConst = QuaneRen.MP2003.Globals.SyncConst;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Работа с маской обмена (MaskDataset, XML-файл): редактирование (073) и перевод
	/// справочников между MP-базой (фронт) и внешней базой (бэк) для пампа (086).
	/// Прием: справочник фронта читается запросом к таблице бэка (BackDirName справочника
	/// фронта); поле фронта берет значение связанного поля бэка или значение по умолчанию.
	/// Поле бэка, с которым связано поле фронта UPDATENUM, - номер записи бэка: по нему
	/// отбираются новые записи, а UPDATENUM фронта получает номер обновления пампа.
	/// Выгрузка: таблица бэка с признаком Sales заполняется из справочника фронта (FrontDirName).
	/// </summary>
	public class MaskParser
	{
		#region Типы полей
		/// <summary>Строка</summary>
		public const int FieldTypeString = (int)FieldTypeEnum.String;
		/// <summary>Целое</summary>
		public const int FieldTypeInteger = (int)FieldTypeEnum.SingleInt;
		/// <summary>Число с дробной частью</summary>
		public const int FieldTypeNumeric = (int)FieldTypeEnum.Numeric;
		/// <summary>Дата и время</summary>
		public const int FieldTypeDateTime = (int)FieldTypeEnum.DateTime;
		/// <summary>Логическое</summary>
		public const int FieldTypeBoolean = (int)FieldTypeEnum.Boolean;
		/// <summary>Двоичные данные</summary>
		public const int FieldTypeBinary = (int)FieldTypeEnum.Binary;
		#endregion

		/// <summary>
		/// Имя колонки запроса к бэку, в которой приходит номер обновления для UPDATENUM фронта.
		/// </summary>
		private const string UpdateNumAlias = "MASK_UPDATENUM";

		/// <summary>
		/// Starts as an empty mask, so the lookups work before Open and simply find nothing; Open
		/// swaps in a new instance instead of refilling this one.
		/// </summary>
		private MaskDataset mask = new MaskDataset();
		/// <summary>
		/// Stays null until Open or Save(string) succeeds; the parameterless Save relies on that
		/// null to detect an unopened mask.
		/// </summary>
		private string fileName;
		private RoleType roleType;

		#region Конструкторы
		/// <summary>
		/// The parameterless form uses the sales-department role.
		/// </summary>
		public MaskParser() : this(RoleType.SalesDepartment)
		{
		}

		public MaskParser(RoleType roleType)
		{
			this.roleType = roleType;
		}
		#endregion

		#region Файл маски
		/// <summary>
		/// Открытая маска.
		/// </summary>
		public MaskDataset Mask
		{
			// Returns the live dataset, so editor changes land directly in the mask. After Open, a
			// reference taken earlier still points to the old mask.
			get { return mask; }
		}

		/// <summary>
		/// Файл открытой маски.
		/// </summary>
		public string FileName
		{
			get { return fileName; }
		}

		/// <summary>
		/// Validates the path, then loads into a fresh dataset and only afterwards replaces the
		/// current mask, so a failed read leaves the previous mask and file name untouched.
		/// </summary>
		public void Open(string fileName)
		{
			if (fileName == null || fileName.Trim().Length == 0)
				throw new MPException("Mask file name is empty");
			if (!System.IO.File.Exists(fileName))
				throw new MPException("Mask file not found: " + fileName);

			MaskDataset newMask = new MaskDataset();
			// The XML is read without its inline schema, so the typed dataset's own tables and
			// constraints decide the structure.
			newMask.ReadXml(fileName, XmlReadMode.IgnoreSchema);
			// Marks every loaded row as Unchanged, so later edits are the only pending changes and
			// the RowState checks elsewhere only see rows deleted after loading.
			newMask.AcceptChanges();
			mask = newMask;
			this.fileName = fileName;
		}

		public void Save()
		{
			// A mask that was never opened or saved has no file to write back to.
			if (fileName == null)
				throw new MPException("Mask is not open");
			Save(fileName);
		}

		public void Save(string fileName)
		{
			// AcceptChanges runs after the write, which then drops the rows marked deleted; the
			// file name is updated last, so a failing write keeps the old name.
			mask.WriteXml(fileName);
			mask.AcceptChanges();
			this.fileName = fileName;
		}

		/// <summary>
		/// Совпадает ли маска (из файла скриптов) с маской в файле: те же справочники фронта
		/// с теми же полями и типами.
		/// </summary>
		public static bool IsMaskEquals(MaskDataset mask, string maskFileName)
		{
			// Returns false rather than throwing when there is no mask or no file, so callers can
			// treat a missing file as a mismatch.
			if (mask == null || !System.IO.File.Exists(maskFileName))
				return false;

			MaskDataset fileMask = new MaskDataset();
			fileMask.ReadXml(maskFileName, XmlReadMode.IgnoreSchema);
			// Only the front side is compared, so back tables, links, defaults and fixed values
			// can differ while the masks still count as equal.
			return FrontSignature(mask) == FrontSignature(fileMask);
		}

		/// <summary>
		/// Builds a comparable text from the front directories and fields; upper-casing plus an
		/// ordinal sort makes it ignore name case and row order.
		/// </summary>
		private static string FrontSignature(MaskDataset mask)
		{
			ArrayList items = new ArrayList();
			foreach (MaskDataset.FrontFieldsRow field in mask.FrontFields.Rows)
			{
				if (field.RowState == DataRowState.Deleted) continue;
				// A field yields e.g. "GOODS.NAME:<type number>", with an empty name or -1
				// standing in for null parts; the directory itself yields "GOODS".
				items.Add(string.Format("{0}.{1}:{2}", field.FrontDirName.ToUpper(),
					field.IsFieldNameNull() ? "" : field.FieldName.ToUpper(),
					field.IsFieldTypeNull() ? -1 : field.FieldType));
			}
			foreach (MaskDataset.FrontDirsRow dir in mask.FrontDirs.Rows)
			{
				if (dir.RowState == DataRowState.Deleted) continue;
				items.Add(dir.FrontDirName.ToUpper());
			}
			// Sorting makes two masks with the same content but different row order produce
			// identical strings.
			items.Sort(StringComparer.Ordinal);
			// Items are joined with "|", so two masks match only when the whole sorted list
			// matches.
			return string.Join("|", (string[])items.ToArray(typeof(string)));
		}

		/// <summary>
		/// Дополняет маску mask справочниками и полями фронта из маски updateMask (маска новой
		/// версии базы), которых в ней нет. Возвращает строки отчета о сделанном.
		/// </summary>
		public static string[] UpdateMask(MaskDataset updateMask, MaskDataset mask)
		{
			// Only adds: a directory or field already in mask keeps its settings, and nothing is
			// removed, even if updateMask lacks it.
			ArrayList report = new ArrayList();
			foreach (MaskDataset.FrontDirsRow srcDir in updateMask.FrontDirs.Rows)
			{
				// Matched by trimmed, case-insensitive name, so "Goods" and "GOODS " count as the
				// same directory.
				MaskDataset.FrontDirsRow dir = FindFrontDir(mask, srcDir.FrontDirName);
				if (dir == null)
				{
					dir = mask.FrontDirs.AddFrontDirsRow(srcDir.FrontDirName,
						srcDir.IsDescriptionNull() ? null : srcDir.Description,
						!srcDir.IsFixedNull() && srcDir.Fixed, null);
					// A null Fixed or Sales flag in the source counts as false.
					dir.Sales = !srcDir.IsSalesNull() && srcDir.Sales;
					report.Add(string.Format("Добавлен справочник {0}", srcDir.FrontDirName));
				}
				foreach (MaskDataset.FrontFieldsRow srcField in srcDir.GetFrontFieldsRows())
				{
					// Fields without a name cannot be matched and are skipped.
					if (srcField.IsFieldNameNull()) continue;
					if (FindFrontField(dir, srcField.FieldName) != null) continue;

					// The new field is attached by the target directory's spelling of the name, so
					// it links to the existing row even when the source spells it in a different
					// case.
					MaskDataset.FrontFieldsRow field = (MaskDataset.FrontFieldsRow)mask.FrontFields.NewRow();
					field.FrontDirName = dir.FrontDirName;
					field.FieldName = srcField.FieldName;
					if (!srcField.IsDescriptionNull()) field.Description = srcField.Description;
					if (!srcField.IsFieldTypeNull()) field.FieldType = srcField.FieldType;
					if (!srcField.IsDefaultNull()) field.Default = srcField.Default;
					if (!srcField.IsUseDefaultNull()) field.UseDefault = srcField.UseDefault;
					mask.FrontFields.Rows.Add(field);
					report.Add(string.Format("Добавлено поле {0}.{1}", dir.FrontDirName, srcField.FieldName));
				}
			}
			// An empty report becomes a single line, so callers always get at least one line to
			// show.
			if (report.Count == 0)
				report.Add("Маска не требует обновления");
			return (string[])report.ToArray(typeof(string));
		}
		#endregion

		#region Списки для редактора
		/// <summary>
		/// Типы полей маски (значение - тип поля, имя - для показа).
		/// </summary>
		public NamesHolder[] FieldTypeNames
		{
			get
			{
				// Builds a new array on every call; the values are the FieldType constants stored
				// in the mask, paired with display names.
				return new NamesHolder[] {
					new NamesHolder(FieldTypeString, "Строка"),
					new NamesHolder(FieldTypeInteger, "Целое"),
					new NamesHolder(FieldTypeNumeric, "Число"),
					new NamesHolder(FieldTypeDateTime, "Дата/время"),
					new NamesHolder(FieldTypeBoolean, "Логическое"),
					new NamesHolder(FieldTypeBinary, "Двоичное"),
				};
			}
		}

		/// <summary>
		/// Кодовые страницы таблиц бэка (значение - DBConst.CodePages).
		/// </summary>
		public NamesHolder[] CodePageNames
		{
			get
			{
				return new NamesHolder[] {
					new NamesHolder((int)DBConst.CodePages.Default, "По умолчанию"),
					new NamesHolder((int)DBConst.CodePages.Cp866, "DOS (866)"),
					new NamesHolder((int)DBConst.CodePages.Cp1251, "Windows (1251)"),
					new NamesHolder((int)DBConst.CodePages.Unicode, "Unicode"),
				};
			}
		}
		#endregion

		#region Редактирование маски
		/// <summary>
		/// New back tables start with no fields and no front link; NewBackField and
		/// SetBackSourceDir fill them in.
		/// </summary>
		public void AddBackDir(string backDirName, bool sales)
		{
			MaskDataset.BackDirsRow row = (MaskDataset.BackDirsRow)mask.BackDirs.NewRow();
			row.BackDirName = backDirName;
			row.Sales = sales;
			// Повтор имени дает ConstraintException (первичный ключ).
			mask.BackDirs.Rows.Add(row);
		}

		/// <summary>
		/// Missing names are ignored. Fields go first through DeleteBackField so that every front
		/// field linked to them loses its link; then the front directories reading from this table
		/// lose their source, and only then is the table row deleted.
		/// </summary>
		public void DeleteBackDir(string backDirName)
		{
			MaskDataset.BackDirsRow row = FindBackDir(mask, backDirName);
			if (row == null) return;

			foreach (MaskDataset.BackFieldsRow field in row.GetBackFieldsRows())
				DeleteBackField(field.BackFieldId);
			foreach (MaskDataset.FrontDirsRow dir in mask.FrontDirs.Rows)
			{
				// Compares case-insensitively, so links spelled in another case are cleared too.
				if (dir.RowState != DataRowState.Deleted && !dir.IsBackDirNameNull() &&
					string.Compare(dir.BackDirName, backDirName, true) == 0)
					dir.SetBackDirNameNull();
			}
			row.Delete();
		}

		/// <summary>
		/// Новое поле таблицы бэка (добавлено в маску; его правит редактор).
		/// </summary>
		public MaskDataset.BackFieldsRow NewBackField(string backDirName)
		{
			// The id is one more than the largest id among live fields: with ids 1 and 4 the new
			// field gets 5, and an empty table gives 1.
			int nextId = 1;
			foreach (MaskDataset.BackFieldsRow field in mask.BackFields.Rows)
			{
				if (field.RowState != DataRowState.Deleted && field.BackFieldId >= nextId)
					nextId = field.BackFieldId + 1;
			}
			MaskDataset.BackFieldsRow row = (MaskDataset.BackFieldsRow)mask.BackFields.NewRow();
			row.BackFieldId = nextId;
			row.BackDirName = backDirName;
			// New fields default to a string type, take their value from a link rather than a
			// default, and carry the given table name.
			row.FieldType = FieldTypeString;
			row.UseDefault = false;
			mask.BackFields.Rows.Add(row);
			return row;
		}

		/// <summary>
		/// Unknown ids are ignored; front links to the field are cleared before the row is deleted,
		/// so no front field points at a deleted field.
		/// </summary>
		public void DeleteBackField(int backFieldId)
		{
			MaskDataset.BackFieldsRow row = mask.BackFields.FindByBackFieldId(backFieldId);
			if (row == null) return;
			foreach (MaskDataset.FrontFieldsRow field in mask.FrontFields.Rows)
			{
				if (field.RowState != DataRowState.Deleted && !field.IsBackFieldIdNull() && field.BackFieldId == backFieldId)
					field.SetBackFieldIdNull();
			}
			row.Delete();
		}

		/// <summary>
		/// Таблица бэка, из которой принимается справочник фронта. Связи его полей с полями
		/// другой таблицы снимаются.
		/// </summary>
		public void SetFrontSourceDir(string frontDirName, string backDirName)
		{
			// Throws MPException if the front directory is not in the mask; a null or empty back
			// name removes the source.
			MaskDataset.FrontDirsRow dir = GetFrontDir(frontDirName);
			if (backDirName == null || backDirName.Length == 0)
				dir.SetBackDirNameNull();
			else
				dir.BackDirName = backDirName;

			foreach (MaskDataset.FrontFieldsRow field in dir.GetFrontFieldsRows())
			{
				if (field.IsBackFieldIdNull()) continue;
				MaskDataset.BackFieldsRow backField = mask.BackFields.FindByBackFieldId(field.BackFieldId);
				// A link is kept only if its back field still exists and belongs to the new table,
				// compared case-insensitively; removing the source therefore clears every link of
				// the directory.
				if (backField == null || dir.IsBackDirNameNull() ||
					string.Compare(backField.BackDirName, dir.BackDirName, true) != 0)
					field.SetBackFieldIdNull();
			}
		}

		/// <summary>
		/// Справочник фронта, из которого выгружается таблица бэка. Связи ее полей с полями
		/// другого справочника снимаются.
		/// </summary>
		public void SetBackSourceDir(string backDirName, string frontDirName)
		{
			// Mirror of SetFrontSourceDir for the send direction: throws on an unknown back table,
			// null or empty unsets the front directory, and links of back fields to fields of any
			// other directory are cleared.
			MaskDataset.BackDirsRow dir = GetBackDir(backDirName);
			if (frontDirName == null || frontDirName.Length == 0)
				dir.SetFrontDirNameNull();
			else
				dir.FrontDirName = frontDirName;

			foreach (MaskDataset.BackFieldsRow field in dir.GetBackFieldsRows())
			{
				if (field.IsFrontFieldIdNull()) continue;
				MaskDataset.FrontFieldsRow frontField = mask.FrontFields.FindByFrontFieldId(field.FrontFieldId);
				if (frontField == null || dir.IsFrontDirNameNull() ||
					string.Compare(frontField.FrontDirName, dir.FrontDirName, true) != 0)
					field.SetFrontFieldIdNull();
			}
		}
		#endregion

		#region Фиксированные значения
		/// <summary>
		/// Справочник фронта берет строки из маски, а не из бэка.
		/// </summary>
		public bool IsContainFixedValues(string frontDirName)
		{
			// Unknown directories and a null Fixed flag both count as not fixed.
			MaskDataset.FrontDirsRow dir = FindFrontDir(mask, frontDirName);
			return dir != null && !dir.IsFixedNull() && dir.Fixed;
		}

		/// <summary>
		/// Строки справочника с фиксированными значениями; UPDATENUM получает updateNum.
		/// </summary>
		public DataTable GetFixedValues(string frontDirName, int updateNum)
		{
			MaskDataset.FrontDirsRow dir = GetFrontDir(frontDirName);
			DataTable table = CreateEmptyDirForRead(dir.FrontDirName);

			// Fixed values are kept one cell per row (RowNum, FieldName, Value); the SortedList
			// groups cells by RowNum into one DataRow each and gives rows back in ascending RowNum
			// order.
			SortedList rows = new SortedList();
			foreach (DataRow value in dir.GetChildRows("FrontDirsFixedValues"))
			{
				int rowNum = Convert.ToInt32(value["RowNum"]);
				DataRow row = (DataRow)rows[rowNum];
				if (row == null)
				{
					row = table.NewRow();
					rows[rowNum] = row;
				}
				string field = Convert.ToString(value["FieldName"]);
				if (table.Columns.Contains(field))
					row[field] = ConvertValue(value["Value"], table.Columns[field].DataType);
			}
			foreach (DataRow row in rows.Values)
			{
				// The update number overrides any stored UPDATENUM cell, so every fixed row
				// carries the current update.
				if (table.Columns.Contains(SyncConst.UpdateNumField))
					row[SyncConst.UpdateNumField] = updateNum;
				table.Rows.Add(row);
			}
			// The returned rows are Unchanged, unlike ParseTableForRead, whose rows stay Added.
			table.AcceptChanges();
			return table;
		}

		/// <summary>
		/// Replaces every fixed value of the directory: old cells are marked deleted first, so a
		/// null table just clears the directory.
		/// </summary>
		public void SetFixedValues(string frontDirName, DataTable values)
		{
			MaskDataset.FrontDirsRow dir = GetFrontDir(frontDirName);
			foreach (DataRow old in dir.GetChildRows("FrontDirsFixedValues"))
				old.Delete();
			if (values == null) return;

			// Row numbers count only live rows from 0, so two live rows are stored as RowNum 0 and
			// 1 even if a deleted row lies between them.
			int rowNum = 0;
			foreach (DataRow row in values.Rows)
			{
				if (row.RowState == DataRowState.Deleted) continue;
				foreach (DataColumn col in values.Columns)
				{
					// Null cells are not stored; GetFixedValues then leaves them DBNull.
					if (row.IsNull(col)) continue;
					mask.FixedValues.Rows.Add(new object[] {
						dir.FrontDirName, rowNum, col.ColumnName, ValueToString(row[col]) });
				}
				rowNum++;
			}
		}
		#endregion

		#region Сведения о справочниках
		/// <summary>
		/// Имена полей справочника фронта.
		/// </summary>
		public ArrayList GetFrontDirFields(string frontDirName)
		{
			// Returns an empty list, not an exception, for an unknown directory; names come in
			// mask order and nameless fields are skipped.
			ArrayList result = new ArrayList();
			MaskDataset.FrontDirsRow dir = FindFrontDir(mask, frontDirName);
			if (dir == null) return result;
			foreach (MaskDataset.FrontFieldsRow field in dir.GetFrontFieldsRows())
			{
				if (!field.IsFieldNameNull())
					result.Add(field.FieldName);
			}
			return result;
		}

		/// <summary>
		/// Поле справочника фронта берет значение по умолчанию, а не из бэка.
		/// </summary>
		public bool IsUseDefaultField(string frontDirName, string fieldName)
		{
			// Unknown directories or fields and a null flag all count as not using the default.
			MaskDataset.FrontDirsRow dir = FindFrontDir(mask, frontDirName);
			if (dir == null) return false;
			MaskDataset.FrontFieldsRow field = FindFrontField(dir, fieldName);
			return field != null && !field.IsUseDefaultNull() && field.UseDefault;
		}

		/// <summary>
		/// Справочники фронта, которые маска не принимает из бэка и не выгружает в бэк.
		/// </summary>
		public ArrayList IgnoredSalesDirs
		{
			get
			{
				// A directory counts as ignored when it has no back source, is not fixed, and no
				// Sales back table unloads from it.
				ArrayList result = new ArrayList();
				foreach (MaskDataset.FrontDirsRow dir in mask.FrontDirs.Rows)
				{
					if (dir.RowState == DataRowState.Deleted) continue;
					if (!dir.IsBackDirNameNull() || (!dir.IsFixedNull() && dir.Fixed)) continue;
					if (GetSalesBackDir(dir.FrontDirName) != null) continue;
					result.Add(dir.FrontDirName);
				}
				return result;
			}
		}

		/// <summary>
		/// Кодовые страницы таблиц бэка, отличные от умолчания: ключ - имя таблицы бэка,
		/// значение - имя элемента DBConst.CodePages.
		/// </summary>
		public Hashtable GetCodePages()
		{
			Hashtable result = new Hashtable();
			// Only live back tables with a non-default code page are listed, so an absent key
			// means default.
			foreach (MaskDataset.BackDirsRow dir in mask.BackDirs.Rows)
			{
				if (dir.RowState == DataRowState.Deleted || dir.IsCodePageNull()) continue;
				if (dir.CodePage == (int)DBConst.CodePages.Default) continue;
				// The value is the enum member name, not its number.
				result[dir.BackDirName] = ((DBConst.CodePages)dir.CodePage).ToString();
			}
			return result;
		}

		/// <summary>
		/// Кодовая страница таблицы бэка, из которой принимается справочник фронта.
		/// </summary>
		public DBConst.CodePages GetCodePage(string frontDirName)
		{
			// Falls back to Default when the directory, its source table or the table's code page
			// is missing.
			MaskDataset.FrontDirsRow dir = FindFrontDir(mask, frontDirName);
			if (dir == null || dir.IsBackDirNameNull()) return DBConst.CodePages.Default;
			MaskDataset.BackDirsRow backDir = FindBackDir(mask, dir.BackDirName);
			if (backDir == null || backDir.IsCodePageNull()) return DBConst.CodePages.Default;
			return (DBConst.CodePages)backDir.CodePage;
		}

		/// <summary>
		/// Таблицы выгрузки: ключ - таблица бэка, значение - справочник фронта.
		/// </summary>
		public Hashtable GetDirsForWrite()
		{
			Hashtable result = new Hashtable();
			// Only Sales back tables linked to a front directory are unloaded; the Hashtable keys
			// are the back names as stored, so lookups are case-sensitive.
			foreach (MaskDataset.BackDirsRow dir in mask.BackDirs.Rows)
			{
				if (dir.RowState == DataRowState.Deleted) continue;
				if (dir.IsSalesNull() || !dir.Sales || dir.IsFrontDirNameNull()) continue;
				result[dir.BackDirName] = dir.FrontDirName;
			}
			return result;
		}

		/// <summary>
		/// Имя, под которым справочник фронта записан в таблице DATAPUMP бэка (его таблица бэка);
		/// пустая строка, если справочник не принимается из бэка.
		/// </summary>
		public string GetDirNameForDataPumpDirs(string frontDirName)
		{
			MaskDataset.FrontDirsRow dir = FindFrontDir(mask, frontDirName);
			// Unknown and unlinked directories both give an empty string.
			if (dir == null || dir.IsBackDirNameNull()) return "";
			return dir.BackDirName;
		}

		/// <summary>
		/// Счетчики записей бэка (DATAPUMP: таблица бэка, RECORDNUM) по справочникам фронта:
		/// DIRNAME - имя справочника фронта заглавными, RECORDNUM; ключ - DIRNAME.
		/// </summary>
		public DataTable ParseDataPumpDirs(DataTable dataPump)
		{
			DataTable result = new DataTable(SyncConst.DataPumpDirs.TableName);
			DataColumn dirColumn = result.Columns.Add(SyncConst.DataPumpDirs.DirName, typeof(string));
			result.Columns.Add(SyncConst.DataPump.RecordNum, typeof(int));
			result.PrimaryKey = new DataColumn[] { dirColumn };

			foreach (MaskDataset.FrontDirsRow dir in mask.FrontDirs.Rows)
			{
				if (dir.RowState == DataRowState.Deleted || dir.IsBackDirNameNull()) continue;
				// For each linked front directory only the first DATAPUMP row whose trimmed name
				// matches the back table, ignoring case, is used; directories without a matching
				// row get no result row.
				foreach (DataRow pumpRow in dataPump.Rows)
				{
					string backName = Convert.ToString(pumpRow[SyncConst.DataPump.DirName]).Trim();
					if (string.Compare(backName, dir.BackDirName, true) != 0) continue;

					// For example, front "Goods " linked to "TOV", with DATAPUMP row "tov  " and
					// RECORDNUM 120, gives the row ("GOODS", 120); a null RECORDNUM gives 0.
					string frontName = dir.FrontDirName.Trim().ToUpper();
					if (result.Rows.Find(frontName) == null)
					{
						object recordNum = pumpRow[SyncConst.DataPump.RecordNum];
						result.Rows.Add(new object[] { frontName,
							recordNum is DBNull ? 0 : Convert.ToInt32(recordNum) });
					}
					break;
				}
			}
			result.AcceptChanges();
			return result;
		}
		#endregion

		#region Прием: бэк -> фронт
		/// <summary>
		/// Пустой справочник фронта с полями маски (тип - по типу поля).
		/// </summary>
		public DataTable CreateEmptyDirForRead(string frontDirName)
		{
			// Throws MPException for an unknown directory. Columns follow the mask's field order,
			// a null type falls back to string, and a repeated field name makes Columns.Add throw.
			MaskDataset.FrontDirsRow dir = GetFrontDir(frontDirName);
			DataTable table = new DataTable(frontDirName);
			foreach (MaskDataset.FrontFieldsRow field in dir.GetFrontFieldsRows())
			{
				if (field.IsFieldNameNull()) continue;
				table.Columns.Add(field.FieldName, GetFieldDataType(field.IsFieldTypeNull() ? FieldTypeString : field.FieldType));
			}
			return table;
		}

		/// <summary>
		/// Запрос к таблице бэка для справочника фронта prepQuery.QueryText. Параметры запроса
		/// пампа: UPDATENUM - номер обновления для UPDATENUM фронта; UPDATENUMFROM/UPDATENUMTO -
		/// границы номера записи бэка (-1 - без границы); прочие - отбор по полю фронта
		/// (QueryParam.FieldName), которое переводится в связанное поле бэка.
		/// </summary>
		/// <param name="useQueryTypeCast">Номер обновления приводится к int (SQL Server)</param>
		/// <param name="useUpdateNumParameter">Номер обновления передается параметром, иначе - текстом запроса</param>
		public PrepQuery GetSQLForRead(PrepQuery prepQuery, bool useQueryTypeCast, bool useUpdateNumParameter)
		{
			string frontDirName = prepQuery.QueryText;
			// Throws if the directory is unknown or has no back table, since there would be
			// nothing to select from.
			MaskDataset.FrontDirsRow dir = GetFrontDir(frontDirName);
			if (dir.IsBackDirNameNull())
				throw new MPException(string.Format("Mask: dir {0} has no source table", frontDirName));
			string backDirName = dir.BackDirName;

			ArrayList selectFields = new ArrayList();
			MaskDataset.BackFieldsRow recordNumField = null;
			// Fields that use a default or have no valid link contribute no column. Two front
			// fields on the same back field select it only once, because the check ignores case.
			foreach (MaskDataset.FrontFieldsRow field in dir.GetFrontFieldsRows())
			{
				MaskDataset.BackFieldsRow backField = GetSourceBackField(field);
				if (backField == null) continue;
				// The back field linked to UPDATENUM holds the back record number; it drives the
				// range conditions and the ordering below.
				if (!field.IsFieldNameNull() && string.Compare(field.FieldName, SyncConst.UpdateNumField, true) == 0)
					recordNumField = backField;
				if (!ContainsIgnoreCase(selectFields, backField.FieldName))
					selectFields.Add(backField.FieldName);
			}

			QueryParamCollection parameters = new QueryParamCollection();
			StringBuilder sql = new StringBuilder("select ");
			// With no linked fields a constant column keeps the select valid; every front field
			// then takes its default or DBNull.
			sql.Append(selectFields.Count == 0 ? "1 as MASK_EMPTY" : string.Join(", ", (string[])selectFields.ToArray(typeof(string))));

			// The update number is sent back as the MASK_UPDATENUM column, and ParseTableForRead
			// copies it into UPDATENUM in place of the linked record number.
			if (prepQuery.Parameters.HasParameter(DBConst.UpdateNumKey))
			{
				int updateNum = Convert.ToInt32(prepQuery.Parameters.GetValue(DBConst.UpdateNumKey));
				string expr;
				if (useUpdateNumParameter)
				{
					expr = QueryParam.ParamsPref + DBConst.UpdateNumKey;
					QueryParam param = new QueryParam(backDirName, UpdateNumAlias, DBConst.UpdateNumKey, updateNum);
					param.DbType = DbType.Int32;
					parameters.Add(param);
				}
				else
					expr = updateNum.ToString(CultureInfo.InvariantCulture);
				if (useQueryTypeCast)
					expr = "cast(" + expr + " as int)";
				// With update number 7, inline text and casting, this adds ", cast(7 as int) as
				// MASK_UPDATENUM".
				sql.Append(", ").Append(expr).Append(" as ").Append(UpdateNumAlias);
			}

			sql.Append(" from ").Append(backDirName);

			ArrayList conditions = new ArrayList();
			// Range bounds apply only when UPDATENUM has a source back field; otherwise
			// UPDATENUMFROM and UPDATENUMTO are silently ignored.
			if (recordNumField != null)
			{
				AddRangeCondition(conditions, parameters, prepQuery, DBConst.UpdateNumFromKey, ">", backDirName, recordNumField.FieldName);
				AddRangeCondition(conditions, parameters, prepQuery, DBConst.UpdateNumToKey, "<=", backDirName, recordNumField.FieldName);
			}
			foreach (QueryParam param in prepQuery.Parameters)
			{
				// The three update keys were handled above and must not be treated as field
				// filters.
				if (string.Compare(param.ParamName, DBConst.UpdateNumKey, true) == 0 ||
					string.Compare(param.ParamName, DBConst.UpdateNumFromKey, true) == 0 ||
					string.Compare(param.ParamName, DBConst.UpdateNumToKey, true) == 0)
					continue;

				// Other parameters name a front field; it is mapped to its back field, so the
				// condition and the new parameter use the back field name while keeping the
				// caller's parameter name and value.
				MaskDataset.FrontFieldsRow field = FindFrontField(dir, param.FieldName);
				MaskDataset.BackFieldsRow backField = field == null ? null : GetSourceBackField(field);
				// A filter on a field that uses a default or has no link cannot be expressed on
				// the back, so it throws instead of being dropped.
				if (backField == null)
					throw new MPException(string.Format("Mask: field {0}.{1} has no source field", frontDirName, param.FieldName));
				conditions.Add(backField.FieldName + "=" + QueryParam.ParamsPref + param.ParamName);
				parameters.Add(new QueryParam(backDirName, backField.FieldName, param.ParamName, param.ParamValue));
			}
			if (conditions.Count > 0)
				sql.Append(" where ").Append(string.Join(" and ", (string[])conditions.ToArray(typeof(string))));
			// Ordering by record number returns rows in record-number order. Example: NAME linked
			// to NM and UPDATENUM to RN in table TOV, with a lower bound given, gives "select NM,
			// RN, <update> as MASK_UPDATENUM from TOV where RN><prefix><from key> order by RN".
			if (recordNumField != null)
				sql.Append(" order by ").Append(recordNumField.FieldName);

			return new PrepQuery(sql.ToString(), parameters);
		}

		/// <summary>
		/// Adds "field op parameter" for one bound; the parameter is named after the key and its
		/// value is forced to int.
		/// </summary>
		private static void AddRangeCondition(ArrayList conditions, QueryParamCollection parameters, PrepQuery prepQuery,
			string key, string op, string backDirName, string backFieldName)
		{
			if (!prepQuery.Parameters.HasParameter(key)) return;
			object value = prepQuery.Parameters.GetValue(key);
			// An absent key, null, DBNull or the ignore value means no bound on that side.
			if (value == null || value is DBNull || Convert.ToInt32(value) == DBConst.UpdateNumToIngnore) return;
			conditions.Add(backFieldName + op + QueryParam.ParamsPref + key);
			parameters.Add(new QueryParam(backDirName, backFieldName, key, Convert.ToInt32(value)));
		}

		/// <summary>
		/// Переводит пакет строк таблицы бэка в строки справочника фронта.
		/// </summary>
		public DataTable ParseTableForRead(DataTable backTable, string frontDirName)
		{
			// Each live back row becomes one new front row in the Added state; deleted back rows
			// are skipped.
			MaskDataset.FrontDirsRow dir = GetFrontDir(frontDirName);
			DataTable result = CreateEmptyDirForRead(frontDirName);
			MaskDataset.FrontFieldsRow[] fields = dir.GetFrontFieldsRows();

			foreach (DataRow backRow in backTable.Rows)
			{
				if (backRow.RowState == DataRowState.Deleted) continue;
				DataRow row = result.NewRow();
				foreach (MaskDataset.FrontFieldsRow field in fields)
				{
					if (field.IsFieldNameNull()) continue;
					DataColumn col = result.Columns[field.FieldName];
					object value = DBNull.Value;
					MaskDataset.BackFieldsRow backField = GetSourceBackField(field);

					// Source order for each front field: the update-number column for UPDATENUM,
					// then the mask default if UseDefault is set, then the linked back column; a
					// column missing from the batch leaves DBNull.
					if (string.Compare(field.FieldName, SyncConst.UpdateNumField, true) == 0 &&
						backTable.Columns.Contains(UpdateNumAlias))
						value = backRow[UpdateNumAlias];
					else if (!field.IsUseDefaultNull() && field.UseDefault)
						value = field.IsDefaultNull() ? DBNull.Value : (object)field.Default;
					else if (backField != null && backTable.Columns.Contains(backField.FieldName))
						value = backRow[backField.FieldName];

					// Converts to the column type; text that cannot be parsed throws here and
					// stops the whole batch.
					row[col] = ConvertValue(value, col.DataType);
				}
				result.Rows.Add(row);
			}
			return result;
		}
		#endregion

		#region Выгрузка: фронт -> бэк
		/// <summary>
		/// Пустая таблица бэка с полями маски.
		/// </summary>
		public DataTable CreateEmptyDirForWrite(string backDirName, DataTable frontSchema)
		{
			// Throws MPException for an unknown back table. Columns follow the back fields' mask
			// order, which GetSQLForWrite also uses, so row columns and insert parameters match.
			MaskDataset.BackDirsRow dir = GetBackDir(backDirName);
			DataTable table = new DataTable(dir.BackDirName);
			foreach (MaskDataset.BackFieldsRow field in dir.GetBackFieldsRows())
			{
				if (field.IsFieldNameNull()) continue;
				table.Columns.Add(field.FieldName, GetFieldDataType(field.IsFieldTypeNull() ? FieldTypeString : field.FieldType));
			}
			return table;
		}

		/// <summary>
		/// Переводит пакет строк справочника фронта в строки таблицы бэка backDirName.
		/// </summary>
		public DataTable ParseTableForWrite(DataTable frontTable, string backDirName)
		{
			// For each live front row a back row is built field by field: the back field's default
			// if UseDefault is set, otherwise the linked front field's column, otherwise DBNull.
			MaskDataset.BackDirsRow dir = GetBackDir(backDirName);
			DataTable result = CreateEmptyDirForWrite(backDirName, frontTable);

			foreach (DataRow frontRow in frontTable.Rows)
			{
				if (frontRow.RowState == DataRowState.Deleted) continue;
				DataRow row = result.NewRow();
				foreach (MaskDataset.BackFieldsRow field in dir.GetBackFieldsRows())
				{
					if (field.IsFieldNameNull()) continue;
					DataColumn col = result.Columns[field.FieldName];
					object value = DBNull.Value;
					// A dangling FrontFieldId gives no front field and so DBNull, like an unlinked
					// field.
					MaskDataset.FrontFieldsRow frontField = field.IsFrontFieldIdNull() ? null :
						mask.FrontFields.FindByFrontFieldId(field.FrontFieldId);

					if (!field.IsUseDefaultNull() && field.UseDefault)
						value = field.IsDefaultNull() ? DBNull.Value : (object)field.Default;
					else if (frontField != null && !frontField.IsFieldNameNull() && frontTable.Columns.Contains(frontField.FieldName))
						value = frontRow[frontField.FieldName];

					// Type conversion is the same as on receive, so front values are turned into
					// the back field's type here.
					row[col] = ConvertValue(value, col.DataType);
				}
				result.Rows.Add(row);
			}
			return result;
		}

		/// <summary>
		/// Текст вставки в таблицу бэка, параметры - по именам полей.
		/// </summary>
		public string GetSQLForWrite(string backDirName)
		{
			// Each named back field becomes a column and a parameter of the same name with the
			// parameter prefix; for table TBL with fields A and B: "insert into TBL (A, B) values
			// (<prefix>A, <prefix>B)".
			MaskDataset.BackDirsRow dir = GetBackDir(backDirName);
			ArrayList names = new ArrayList();
			ArrayList values = new ArrayList();
			foreach (MaskDataset.BackFieldsRow field in dir.GetBackFieldsRows())
			{
				if (field.IsFieldNameNull()) continue;
				names.Add(field.FieldName);
				values.Add(QueryParam.ParamsPref + field.FieldName);
			}
			return string.Format("insert into {0} ({1}) values ({2})", dir.BackDirName,
				string.Join(", ", (string[])names.ToArray(typeof(string))),
				string.Join(", ", (string[])values.ToArray(typeof(string))));
		}
		#endregion

		#region Вспомогательные
		/// <summary>
		/// Throwing variant of FindFrontDir for operations that cannot go on without the directory.
		/// </summary>
		private MaskDataset.FrontDirsRow GetFrontDir(string frontDirName)
		{
			MaskDataset.FrontDirsRow dir = FindFrontDir(mask, frontDirName);
			if (dir == null)
				throw new MPException(string.Format("Mask: dir {0} not found", frontDirName));
			return dir;
		}

		/// <summary>
		/// Throwing variant of FindBackDir for operations that cannot go on without the back table.
		/// </summary>
		private MaskDataset.BackDirsRow GetBackDir(string backDirName)
		{
			MaskDataset.BackDirsRow dir = FindBackDir(mask, backDirName);
			if (dir == null)
				throw new MPException(string.Format("Mask: back table {0} not found", backDirName));
			return dir;
		}

		private static MaskDataset.FrontDirsRow FindFrontDir(MaskDataset mask, string frontDirName)
		{
			// A null name finds nothing. Names are compared trimmed and case-insensitively, and
			// deleted rows are skipped.
			if (frontDirName == null) return null;
			foreach (MaskDataset.FrontDirsRow dir in mask.FrontDirs.Rows)
			{
				if (dir.RowState != DataRowState.Deleted &&
					string.Compare(dir.FrontDirName.Trim(), frontDirName.Trim(), true) == 0)
					return dir;
			}
			return null;
		}

		private static MaskDataset.BackDirsRow FindBackDir(MaskDataset mask, string backDirName)
		{
			// Same matching rules as FindFrontDir, applied to back tables.
			if (backDirName == null) return null;
			foreach (MaskDataset.BackDirsRow dir in mask.BackDirs.Rows)
			{
				if (dir.RowState != DataRowState.Deleted &&
					string.Compare(dir.BackDirName.Trim(), backDirName.Trim(), true) == 0)
					return dir;
			}
			return null;
		}

		/// <summary>
		/// Field names are compared case-insensitively but not trimmed, unlike directory names.
		/// </summary>
		private static MaskDataset.FrontFieldsRow FindFrontField(MaskDataset.FrontDirsRow dir, string fieldName)
		{
			foreach (MaskDataset.FrontFieldsRow field in dir.GetFrontFieldsRows())
			{
				if (!field.IsFieldNameNull() && string.Compare(field.FieldName, fieldName, true) == 0)
					return field;
			}
			return null;
		}

		/// <summary>
		/// Выгружаемая таблица бэка, которая берет строки из справочника фронта.
		/// </summary>
		private MaskDataset.BackDirsRow GetSalesBackDir(string frontDirName)
		{
			// Returns the first live Sales back table whose front directory matches, ignoring
			// case.
			foreach (MaskDataset.BackDirsRow dir in mask.BackDirs.Rows)
			{
				if (dir.RowState == DataRowState.Deleted || dir.IsSalesNull() || !dir.Sales || dir.IsFrontDirNameNull()) continue;
				if (string.Compare(dir.FrontDirName, frontDirName, true) == 0)
					return dir;
			}
			return null;
		}

		/// <summary>
		/// Поле бэка, из которого поле фронта берет значение (нет - по умолчанию или не связано).
		/// </summary>
		private MaskDataset.BackFieldsRow GetSourceBackField(MaskDataset.FrontFieldsRow field)
		{
			// Returns null when the field is unlinked, uses its default, points at a missing back
			// field or at one without a name; every caller treats null as "no back column".
			if (field.IsBackFieldIdNull()) return null;
			if (!field.IsUseDefaultNull() && field.UseDefault) return null;
			MaskDataset.BackFieldsRow backField = mask.BackFields.FindByBackFieldId(field.BackFieldId);
			if (backField == null || backField.IsFieldNameNull()) return null;
			return backField;
		}

		private static bool ContainsIgnoreCase(ArrayList list, string value)
		{
			// Case-insensitive membership test used to avoid selecting the same back column twice.
			foreach (string item in list)
			{
				if (string.Compare(item, value, true) == 0)
					return true;
			}
			return false;
		}

		private static Type GetFieldDataType(int fieldType)
		{
			// Unknown or string types map to string, so a mask with a type number that is not
			// listed still loads as text.
			switch (fieldType)
			{
				case FieldTypeInteger: return typeof(int);
				case FieldTypeNumeric: return typeof(decimal);
				case FieldTypeDateTime: return typeof(DateTime);
				case FieldTypeBoolean: return typeof(bool);
				case FieldTypeBinary: return typeof(byte[]);
				default: return typeof(string);
			}
		}

		/// <summary>
		/// Значение поля (из бэка, фронта или текст маски) в тип колонки; текст маски - в
		/// инвариантной культуре.
		/// </summary>
		private static object ConvertValue(object value, Type type)
		{
			// Order matters: null and DBNull first, then values already of the right type pass
			// through unchanged.
			if (value == null || value is DBNull) return DBNull.Value;
			if (type.IsInstanceOfType(value)) return value;
			if (type == typeof(string))
			{
				if (value is string) return value;
				return ValueToString(value);
			}
			if (type == typeof(byte[]))
			{
				// Binary values are kept in mask text as Base64, the form ValueToString writes.
				if (value is string) return Convert.FromBase64String((string)value);
				return value;
			}
			if (value is string)
			{
				string text = ((string)value).Trim();
				// Blank text becomes DBNull rather than failing to parse, for every non-string
				// type.
				if (text.Length == 0) return DBNull.Value;
				if (type == typeof(DateTime))
					return DateTime.Parse(text, CultureInfo.InvariantCulture);
				if (type == typeof(bool))
				{
					// "1" and "0" are accepted besides "True"/"False", so ValueToString's "True"
					// and numeric flags both read back.
					if (text == "1") return true;
					if (text == "0") return false;
					return bool.Parse(text);
				}
				// Commas become dots before the invariant parse, so "12,5" converts to decimal
				// 12.5.
				return Convert.ChangeType(text.Replace(',', '.'), type, CultureInfo.InvariantCulture);
			}
			// Non-text numbers become booleans by nonzero test: 2 gives true and 0 gives false.
			if (type == typeof(bool) && !(value is bool))
				return Convert.ToInt64(value) != 0;
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Produces text that ConvertValue reads back: Base64 for binary, the sortable "s" pattern
		/// for dates (which drops fractions of a second), and invariant culture for numbers, so
		/// decimal 12.5 gives "12.5".
		/// </summary>
		private static string ValueToString(object value)
		{
			if (value is byte[]) return Convert.ToBase64String((byte[])value);
			if (value is DateTime) return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
			if (value is IConvertible) return ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
			return value.ToString();
		}
		#endregion
	}
}
