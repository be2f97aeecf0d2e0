using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	///Класс предназначен для создания потока xml-документов, который будет передаваться при ответе плагина. 
	/// </summary>
	/// <remarks>
	///Класс позволяет лишь добавлять (писать) данные в документ-ответ, но не читать. 
	/// </remarks>
	public class XMLPluginDocument
	{
		#region Constructors

		/// <summary>
		/// Создает экземпляр класса <see cref="XMLPluginDocument"/>..
		/// </summary>
		public XMLPluginDocument()
		{
			// Life cycle: Open once, then OpenSection, Write and CloseSection as often as needed,
			// then Close, then read XMLDocument. An instance yields a single document and cannot
			// be reopened.
			stringBuilder = new StringBuilder();
		}

		#endregion


		#region Public Properties

		/// <summary>
		/// Возвращает сформированный xml-документ.
		/// Полученная строка будет представлять собой корректный xml-документ.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Метод <see cref="Close"/> не был вызван перед пробрасыванием исключения.
		/// </exception>
		public string XMLDocument
		{
			get
			{
				// Reading before Close throws, so a half-written document is never returned.
				if(!wasClosed)
				{
					throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentWasNotClosed);
				}
				
				return resultString;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Открывает xml-документ.
		/// Будет использоваться корневой раздел по умолчанию ("Root") и документ не будет форматироваться.
		/// </summary>
		/// <exception cref="InvalidOperationException">Документ уже был открыт.</exception>
	    public void Open()
		{
			Open(false, defaultRootSectionName);
		}


		/// <summary>
		/// Открывает xml-документ.
		/// Будет использоваться указанный корневой раздел и документ не будет форматироваться.
		/// </summary>
		/// <exception cref="InvalidOperationException">Документ уже был открыт.</exception>
		public void Open(string rootSectionName)
		{
			Open(false, rootSectionName);		
		}


		/// <summary>
		/// Открывает xml-документ.
		/// Будет использоваться корневой раздел по умолчанию ("Root").
		/// </summary>
		/// <exception cref="InvalidOperationException">Документ уже был открыт.</exception>
		/// <param name="needToIndent">Будет ли отформатирован документ (расставлены отступы).</param>		
		public void Open(bool needToIndent)
		{
			Open(needToIndent, defaultRootSectionName);
		}


		/// <summary>
		/// Вызывается перед началом работы с объетом.
		/// Открывает xml-документ.
		/// Если метод не будет вызван, то будет пробрасываться исключение <see cref="InvalidOperationException"/>.
		/// </summary>
		/// <exception cref="InvalidOperationException">Документ уже был открыт.</exception>
		/// <param name="needToIndent">Будет ли отформатирован документ (расставлены отступы).</param>		
		/// <param name="rootSectionName">Название корневого раздела.</param>
		public void Open(bool needToIndent, string rootSectionName)
		{
			// isOpened is never reset, so a second Open throws, even after Close.
			if (isOpened)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsAlreadyOpened);
			}
			XmlWriterSettings writerSettings = new
				XmlWriterSettings();
			// With a StringBuilder target the writer produces a .NET string and the declaration
			// names utf-16 whatever this setting says. Close rewrites the declaration.
			writerSettings.Encoding = Encoding.Unicode;
			writerSettings.Indent = needToIndent;
			xmlWriter = XmlWriter.Create(stringBuilder, writerSettings);
			// Close edits this declaration at fixed offsets, so nothing may be written before it.
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(rootSectionName);
			isOpened = true;
		}


		/// <summary>
		/// Вызывается после окончания работы с объетом.
		/// Закрывает xml-документ.
		/// </summary>
		/// <exception cref="InvalidOperationException">Документ еще не был открыт.</exception>		
		public void Close()
		{
			// Close before Open throws. A second Close returns without writing anything.
			if (!isOpened)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsNotOpened);
			}
			if (wasClosed)
			{
				return;
			}
			// This closes the innermost open element. If a section is still open, that element is
			// the section, and WriteEndDocument then closes the root.
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
			// The builder holds the full text only after Flush.
			xmlWriter.Flush();


			// The declaration begins <?xml version="1.0" encoding="utf-16", which puts "16" at
			// offsets 34 and 35. Replacing them with "8" makes it declare utf-8. Only the
			// declaration text changes; the characters of the string stay as they are.
			if (stringBuilder[34] == '1' && stringBuilder[35] == '6')
			{
				resultString =
					stringBuilder.Remove(34, 2).Insert(34, "8").ToString();
			}
			else
			{
				resultString = stringBuilder.ToString();
			}

			wasClosed = true;
		}
		#endregion

		#region Methods for sections opening
		/// <summary>
		/// Открывает новый раздел.
		/// </summary>
		/// <exception cref="InvalidOperationException">Раздел уже был открыт или метод <see cref="Close"/> уже был вызван.</exception>
		/// <param name="sectionName">Название открываемого раздела.</param>
		/// <returns></returns>
		public void OpenSection(string sectionName)
		{
			if (!isOpened)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsNotOpened);
			}

			if(wasClosed)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsAlreadyClosed);
			}

			// Sections do not nest. One must be closed before the next is opened.
			if (isSectionOpened)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.SectionIsAlreadyOpened);
			}
			// The null check comes after the state checks, so a null name passed in the wrong
			// state reports the state error.
			if (sectionName == null)
			{
				throw new ArgumentNullException("sectionName");
			}

			xmlWriter.WriteStartElement(sectionName);
			isSectionOpened = true;	

			// The name is kept after CloseSection, but CurrentSectionName then throws instead of
			// returning it.
			currentSectionName = sectionName;	
		}

		/// <summary>
		/// Закрывает раздел.
		/// </summary>
		/// <exception cref="InvalidOperationException">Раздел уже был закрыт или метод <see cref="Close"/> уже был вызван.</exception>
		public void CloseSection()
		{
			if (!isSectionOpened)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.SectionIsNotOpened);
			}

			if(wasClosed)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsAlreadyClosed);
			}

			xmlWriter.WriteEndElement();
			isSectionOpened = false;
		}

		/// <summary>
		/// Возвращает признак, открыт ли в данный момент раздел.
		/// </summary>
		/// <exception cref="InvalidOperationException">Раздел не был открыт или метод <see cref="Close"/> уже был вызван.</exception>
		public bool IsSectionOpened
		{
			get
			{
				if(!isOpened)
				{
					throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsNotOpened);
				}

				if(wasClosed)
				{
					throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsAlreadyClosed);
				}
				return isSectionOpened;
			}
		}

		/// <summary>
		/// Название текущего последнего открытого раздела.
		/// </summary>
		/// <exception cref="InvalidOperationException">Раздел не был открыт или метод <see cref="Close"/> уже был вызван.</exception>
		public string CurrentSectionName
		{
			get
			{
				if(!isOpened)
				{
					throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsNotOpened);
				}

				if(!isSectionOpened)
				{
					throw new InvalidOperationException(XMLPluginDocumentStrings.SectionIsNotOpened);
				}

				if(wasClosed)
				{
					throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsAlreadyClosed);
				}
	
				return currentSectionName;
			}
		}

		#endregion

		#region Methods for param writing
		/// <summary>
		/// Добавляет параметр типа int в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="value">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write(String paramName, int value)
		{
			// Numbers and bools go through WriteValue, which uses XML schema formatting
			// independent of culture: 1.5m is written as "1.5" and true as "true".
			CheckParamToAdd(paramName);

			xmlWriter.WriteStartElement(paramName);
			xmlWriter.WriteValue(value);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Добавляет параметр типа decimal в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="value">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write(String paramName, decimal value)
		{
			CheckParamToAdd(paramName);
		
			xmlWriter.WriteStartElement(paramName);
			xmlWriter.WriteValue(value);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Добавляет параметр типа bool в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="value">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write (String paramName, bool value)
		{
			CheckParamToAdd(paramName);

			xmlWriter.WriteStartElement(paramName);
			xmlWriter.WriteValue(value);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Добавляет параметр типа double в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="value">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write(String paramName, double value)
		{
			CheckParamToAdd(paramName);

			// Doubles are formatted the XML way, e.g. 0.1 as "0.1" and positive infinity as "INF".
			xmlWriter.WriteStartElement(paramName);
			xmlWriter.WriteValue(value);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Добавляет параметр типа float в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="value">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		/// </exception>
		public void Write(String paramName, float value)
		{
			CheckParamToAdd(paramName);

			xmlWriter.WriteStartElement(paramName);
			xmlWriter.WriteValue(value);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Добавляет параметр типа char в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="value">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		/// </exception>
		public void Write(String paramName, char value)
		{
			CheckParamToAdd(paramName);

			xmlWriter.WriteStartElement(paramName);
			xmlWriter.WriteValue(value.ToString());
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Добавляет параметр типа string в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="value">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра или значение не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write(String paramName, String value)
		{
			CheckParamToAdd(paramName);
			// Null is rejected, but an empty string is written as an element with no content. The
			// writer escapes markup characters, e.g. "a<b" becomes "a&lt;b".
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			xmlWriter.WriteElementString(paramName, value);
		}

		/// <summary>
		/// Добавляет параметр типа <see cref="IList"/> в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="list">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра или объект не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write(string paramName, IList list)
		{
			CheckParamToAdd(paramName);
			if (list == null)
			{
				throw new ArgumentNullException("list");
			}
			// Each item becomes its own element named paramName, written via ToString. Three items
			// give three sibling elements; an empty list writes nothing.
			foreach (object item in list)
			{
				Write(paramName, item.ToString());
			}
		}

		/// <summary>
		/// Добавляет параметр типа <see cref="IDictionary"/> в документ.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="dictionary">Значение параметра.</param>
		/// <exception cref="ArgumentNullException">Название параметра или объект не должно быть пустым.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write(string paramName, IDictionary dictionary)
		{
			CheckParamToAdd(paramName);
			if(dictionary == null)
			{
				throw new ArgumentNullException("dictionary");
			}
			// Each entry becomes <paramName><Key>..</Key><Value>..</Value></paramName>, in the
			// dictionary's enumeration order. Keys and values are written via ToString.
			foreach(DictionaryEntry item in dictionary)
			{
				xmlWriter.WriteStartElement(paramName);
                Write("Key", item.Key.ToString());
				Write("Value", item.Value.ToString());
				xmlWriter.WriteEndElement();	
			}		
		}

		/// <summary>
		/// Записывает данные в кодировке base64 как новый параметр.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="data">Сама base64 значения</param>
		/// <param name="index">The Index</param>
		/// <param name="count">The Count</param>
		/// <returns>Ничего не возращает.</returns>
		public void WriteBase64(string paramName, byte[] data, int index,  int count)
		{
			CheckParamToAdd(paramName);
			xmlWriter.WriteStartElement(paramName);
			// Base64 turns every 3 bytes into 4 characters and pads the last group, so 4 bytes
			// become 8 characters.
			xmlWriter.WriteBase64(data, index, count);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Записывает данные в кодировке base64 как новый параметр (весь массив).
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="data">Сама base64 значения</param>
		/// <returns>Ничего не возращает.</returns>
		public void WriteBase64(string paramName, byte[] data)
		{
			CheckParamToAdd(paramName);
			xmlWriter.WriteStartElement(paramName);
			// The whole array is written, so data must not be null.
			xmlWriter.WriteBase64(data, 0, data.Length);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Записывает данные в кодировке BinHex как новый параметр.
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="data">Сама BinHex значения</param>
		/// <param name="index">The Index</param>
		/// <param name="count">The Count</param>
		/// <returns>Ничего не возращает.</returns>
		public void WriteBinHex(string paramName, byte[] data, int index, int count)
		{
			CheckParamToAdd(paramName);
			xmlWriter.WriteStartElement(paramName);
			// BinHex writes two hex digits per byte, so 3 bytes become 6 characters.
			xmlWriter.WriteBinHex(data, index, count);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Записывает данные в кодировке BinHex как новый параметр (весь массив).
		/// </summary>
		/// <param name="paramName">Название параметра.</param>
		/// <param name="data">Сама BinHex значения</param>
		/// <returns>Ничего не возращает.</returns>
		public void WriteBinHex(string paramName, byte[] data)
		{
			CheckParamToAdd(paramName);
			xmlWriter.WriteStartElement(paramName);
			xmlWriter.WriteBinHex(data, 0, data.Length);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Добавляет таблицу в документ.
		/// </summary>
		/// <param name="table">таблица , которая пишется.</param>	
		/// <exception cref="ArgumentNullException"> если значения null.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write(DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			// The table name becomes the element name for every row, so it must be non-empty.
			CheckParamToAdd(table.TableName);

			//Ключ - колонка, значение - признак бинарной колонки.
			Dictionary<DataColumn, bool> dict =
				new Dictionary<DataColumn, bool>();
			// Whether a column is binary is worked out once per column, not once per row.
			foreach (DataColumn column in table.Columns)
			{
				dict.Add(column, column.DataType == typeof(byte[]));
			}

			// One element per row, named after the table, goes straight into the current section,
			// with no wrapping element for the table. An empty table writes nothing.
			foreach (DataRow row in table.Rows)
			{
				xmlWriter.WriteStartElement(table.TableName);
				foreach (KeyValuePair<DataColumn, bool> item in dict)
				{
					DataColumn column = item.Key;
					// DBNull becomes an empty element, so every row carries every column.
					if(Convert.IsDBNull(row[column]))
					{
						//Грязный хак
						xmlWriter.WriteStartElement(column.ColumnName);
						xmlWriter.WriteEndElement();
					}
					else if (!item.Value)
					{
                        // Non-binary values use ToString, which follows the current culture,
                        // unlike the typed Write overloads. For example, 1.5 may appear as "1,5".
                        Write(column.ColumnName, row[column].ToString());
  
					}
					else
					{
						// byte[] columns are written as base64.
						byte[] buffer = ((byte[]) row[column]);
                        WriteBase64(column.ColumnName, buffer, 0, buffer.Length);
					}
				}
                xmlWriter.WriteEndElement();
            }
		}

		/// <summary>
		/// Добавляет набор данных в документ.
		/// </summary>
		/// <param name="dataSet">таблица , которая пишется.</param>	
		/// <exception cref="ArgumentNullException"> если значения null.</exception>
		/// <exception cref="InvalidOperationException">
		/// Метод вызван до вызова <see cref="OpenSection"/>.
		/// Метод вызван после вызова <see cref="Close"/>.
		///</exception>
		public void Write(DataSet dataSet)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet");
			}
			CheckParamToAdd(dataSet.DataSetName);

			// Tables are wrapped in an element named after the data set, in the order of
			// dataSet.Tables.
			xmlWriter.WriteStartElement(dataSet.DataSetName);
			foreach (DataTable table in dataSet.Tables)
			{
				Write(table);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary> 
		/// Добавляет таблицы набора данных в текущую секцию
		/// (включая вложенные таблицы)
		/// </summary>
		/// <param name="dataSet">Набор данных</param>
		public void WriteDataSetTablesToCurrentSection(DataSet dataSet)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet");
			}
			// The data set name is checked even though no element with that name is written, so it
			// must still be non-empty.
			CheckParamToAdd(dataSet.DataSetName);

			foreach (DataTable table in dataSet.Tables)
			{
				Write(table);
			}
		}
		#endregion

		#region Private  Methods

		/// <summary>
		/// State is checked before the name, so any write outside a section throws
		/// InvalidOperationException whatever the name. Both null and empty names are rejected.
		/// </summary>
		private void CheckParamToAdd(string paramName)
		{
			if (!isSectionOpened)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.SectionIsNotOpened);
			}

			if(wasClosed)
			{
				throw new InvalidOperationException(XMLPluginDocumentStrings.DocumentIsAlreadyClosed);
			}

			if (paramName == null)
			{
				throw new ArgumentNullException("paramName");
			}
			if (paramName == string.Empty)
			{
				throw new ArgumentException(
				   "ParamName coulr not be an emty string");
			}
		}

		#endregion

		#region Private Vars
		/// <summary>
		/// Документ-строка.
		/// </summary>
    private StringBuilder stringBuilder;
		/// <summary>
		/// Xml-писатель.
		/// </summary>
		private XmlWriter xmlWriter;
		/// <summary>
		/// Имя раздела корневого документа по умолчанию.
		/// </summary>
    private static readonly String defaultRootSectionName = "Root";
		/// <summary>
		/// Признак, был ли открыт xml-документ.
		/// </summary>
		private bool isOpened = false;
		/// <summary>
		/// Признак, был ли закрыт xml-документ.
		/// </summary>
		private bool wasClosed = false;
		/// <summary>
		/// Признак, был ли открыт раздел.
		/// </summary>
		private bool isSectionOpened = false;
		/// <summary>
		/// Результирующий xml-документ.
		/// </summary>
		private string resultString = string.Empty;
		/// <summary>
		/// Название текущего последнего открытого раздела.
		/// </summary>
		private string currentSectionName = string.Empty;

		#endregion
	}
}
