using System;
using QuaneRen.MP2003.DataProviders;
using System.Collections;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager
{
	/// <summary>
	/// Коллекция генераторов номеров. Общая для всех. Локализованна методами и коллекцией
	/// </summary>
	internal class GenCollection
	{
		static ArrayList genList = new ArrayList();

		/// <summary>
		/// Добавить элемент
		/// </summary>
		/// <param name="generator"></param>
		public static void Add(Generator generator)
		{
			lock(genList)
			{
				// Adding a generator for an existing directory type and department is a silent
				// no-op, so the first instance stays in use.
				if(Exists(generator.DirectoryType, generator.SDeptID))
				{
					return;
				}
				genList.Add(generator);
			}
		}

		/// <summary>
		/// Добавить элемент
		/// </summary>
		public static void Add(Generator.DirType dirType, int sDeptID)
		{
			lock(genList)
			{
				if(Exists(dirType, sDeptID))
				{
					return;
				}
				// Calls the other Add while still holding the lock; Monitor locks are reentrant,
				// so this does not deadlock.
				Add(new Generator(dirType, sDeptID));
			}
		}

		/// <summary>
		/// Получить Generator
		/// </summary>
		/// <param name="dirType">тип справочника</param>
		/// <param name="sDeptID">код подразделения<see cref="IDataBase.SDeptID"/></param>
		/// <returns></returns>
		public static Generator Get(Generator.DirType dirType, int sDeptID)
		{
			lock(genList)
			{
				foreach(object o in genList)
				{
					Generator gen = (Generator)o;
					if(gen.DirectoryType == dirType && gen.SDeptID == sDeptID)
					{
						return gen;
					}
				}
			}
			// The exception is thrown outside the lock, once the search has found no match.
			throw new ArgumentException(string.Format(CultureStrings.GenNotFound, dirType, sDeptID));
		}

		/// <summary>
		/// Инициализация всех Generator-ов
		/// </summary>
		/// <param name="mpDatabase">IMPDataBase</param>
		public static void InitAll(IMPDataBase mpDatabase)
		{
			lock(genList)
			{
				foreach(object o in genList)
				{
					Generator gen = (Generator)o;
					// Each generator reloads its free-number list and maximum from the database,
					// so any numbers handed out earlier are forgotten.
					gen.Init(mpDatabase);
				}
			}
		}

		/// <summary>
		/// Инициализация Generator-ов заданного типа
		/// </summary>
		/// <param name="mpDatabase">IMPDataBase</param>
		/// <param name="dirType">тип справочника</param>
		public static void Init(IMPDataBase mpDatabase, Generator.DirType dirType)
		{
			lock(genList)
			{
				foreach(object o in genList)
				{
					Generator gen = (Generator)o;
					if(gen.DirectoryType == dirType)
					{
						gen.Init(mpDatabase);
					}
				}
			}
		}

		/// <summary>
		/// Очистка всех Generator-ов
		/// </summary>
		public static void Clear()
		{
			lock(genList)
			{
				genList.Clear();
			}
		}

		/// <summary>
		/// Очистка Generator-ов заданного типа
		/// </summary>
		/// <param name="dirType">тип справочника</param>
		public static void Clear(Generator.DirType dirType)
		{
			lock(genList)
			{
				for(int i = 0; i < genList.Count; )
				{
					Generator gen = (Generator)genList[i];
					if(gen.DirectoryType == dirType)
					{
						// The index is not advanced after a removal, because the next element
						// shifts into position i.
						genList.Remove(gen);
					}
					else
					{
						i++;
					}
				}
			}
		}

		/// <summary>
		/// Количество элементов
		/// </summary>
		public static int Count
		{
			get
			{
				lock(genList)
				{
					return genList.Count;
				}
			}
		}

		/// <summary>
		/// Проверка на наличие элемента
		/// </summary>
		/// <param name="dirType">тип справочника</param>
		/// <param name="sDeptID">код подразделения<see cref="IDataBase.SDeptID"/></param>
		/// <returns></returns>
		public static bool Exists(Generator.DirType dirType, int sDeptID)
		{
			lock(genList)
			{
				foreach(object o in genList)
				{
					Generator gen = (Generator)o;
					if(gen.DirectoryType == dirType && gen.SDeptID == sDeptID)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
