/*
 * Finds, for a discount in a chain, the discount that should run after it. A single lazily created
 * instance first scans the application's DLLs for IDiscount implementations. It then reads a root
 * discount name and a ';'-separated child chain from the cash profile, and may add A1Discount to
 * them. Callers pass their own DiscountName to GetChildDiscount and get back the next loaded
 * discount in the chain, or a plain StdDiscount.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Discount;
using QuaneRen.MP2003.Globals.CashDesk;

namespace CustomDiscount
{
		public class DiscountHelper
		{
				#region Поля и свойства
				/// <summary>
				/// Корневая скидка
				/// </summary>
				private readonly string _rootDiscountName;

				/// <summary>
				/// Цепочка дочерних скидок, разделённых ';'
				/// </summary>
				private readonly string _childDiscountName;

				private static readonly object _synq = new object();
				private static DiscountHelper _discountHelper = null;

				/// <summary>
				/// The instance is created under the lock, so concurrent first calls build only one
				/// instance, and the DLL scan and profile read run once per process.
				/// </summary>
				public static DiscountHelper Instance
				{
						get
						{
								lock (_synq)
								{
										if(_discountHelper == null)
										{
												_discountHelper = new DiscountHelper();
										}

										return _discountHelper;
								}
						}
				}

				/// <summary>
				/// Класс скидки, который связан с корневой
				/// </summary>
				/// <param name="currentDiscountName">Скидка, следующая за корневой должна быть ChildDiscount</param>
				/// <returns>Дочерняя скидка</returns>
				public IDiscount GetChildDiscount(string currentDiscountName)
				{
						string[] allDiscountNames = _childDiscountName.Split(';');

						if(allDiscountNames.Length > 0)
						{
								// The root name maps to the first chain entry, and any other name
								// maps to the entry after its own position. With root "R" and
								// chain "X;A1Discount", "R" gives X, "X" gives A1Discount, and
								// "A1Discount" gives a StdDiscount. Only the incoming name is
								// trimmed, not the chain entries. A discount is never returned as
								// its own child.
								if(currentDiscountName.Trim() == _rootDiscountName.Trim())
								{
										if(currentDiscountName.Trim() != allDiscountNames[0] && _allDiscountStd.Exists(d => d.DiscountName == allDiscountNames[0]))
										{
												return _allDiscountStd.Find(d => d.DiscountName == allDiscountNames[0]);
										}
								}
								else
								{
										for(int i = 0; i < allDiscountNames.Length; i++)
										{
												if(currentDiscountName.Trim() == allDiscountNames[i] && i + 1 < allDiscountNames.Length && currentDiscountName.Trim() != allDiscountNames[i + 1] && _allDiscountStd.Exists(d => d.DiscountName == allDiscountNames[i + 1]))
												{
														return _allDiscountStd.Find(d => d.DiscountName == allDiscountNames[i + 1]);
												}
										}
								}
						}

						// Used when the name is not in the chain, is the last entry, or the next
						// name matches no loaded discount. A new StdDiscount is created on each
						// such call.
						return new StdDiscount();
				}
				#endregion

				#region Приватный конструктор
				/// <summary>
				/// Регистрирует (парсит) определенные параметры из конфигурационного файла
				/// </summary>
				private DiscountHelper()
				{
						// Loaded before the profile is read so the chain can be resolved even if
						// reading the profile throws and the names stay empty.
						LoadDiscountStd();
						try
						{
								_rootDiscountName =
										CashDeskDomainService.GetUniqueInstance()
												.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.DiscountName) ?? string.Empty;
								_childDiscountName =
										CashDeskDomainService.GetUniqueInstance()
												.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.ChildDiscountName) ?? string.Empty;

								// When this profile value equals 1, A1Discount is put into the
								// chain. It becomes the root if no root is set; otherwise it is
								// appended as the last child unless it already is the root.
								// Example: root "R" with chain "X" becomes chain "X;A1Discount".
								if(CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.CashDeskDontUseDiscount) == 1)
								{
										if(string.IsNullOrEmpty(_rootDiscountName.Trim()))
										{
												_rootDiscountName = "A1Discount";
										}
										else
										{
												if(_rootDiscountName != "A1Discount")
												{
														if(string.IsNullOrEmpty(_childDiscountName.Trim()))
														{
																_childDiscountName = "A1Discount";
														}
														else
														{
																_childDiscountName += ";A1Discount";
														}
												}
										}
								}
						}
						catch(System.Exception)
						{
								// Keeps whatever was read before the failure and only turns null
								// into empty, so GetChildDiscount can still call Trim and Split.
								_rootDiscountName = _rootDiscountName ?? string.Empty;
								_childDiscountName = _childDiscountName ?? string.Empty;
						}
				}
				#endregion

				#region Приватные методы

				/// <summary>
				/// Загружает стандартные скидки
				/// </summary>
				void LoadDiscountStd()
				{
					try
					{
						var currentDirectory = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);

						foreach(FileInfo file in currentDirectory.GetFiles("*.dll"))
						{
							try
							{
								var assembly = System.Reflection.Assembly.LoadFile(file.FullName);
								var types = assembly.GetExportedTypes();
								foreach(var type in types)
								{
									// Types are matched by interface name and built with their
									// parameterless constructor. A type that fails to construct or
									// cast is skipped without notice. Any side effects in discount
									// constructors happen during this scan.
									if(type.GetInterface("IDiscount") == null)
											continue;

									try
									{
										var discount = (IDiscount)System.Activator.CreateInstance(type);
										// The first discount loaded with a given DiscountName is
										// kept; later ones with the same name are dropped.
										if(!_allDiscountStd.Exists(d => d.DiscountName == discount.DiscountName))
										{
												_allDiscountStd.Add(discount);
										}
									}
									catch(System.Exception)
									{
									}
								}
							}
							catch(System.Exception)
							{
							}
						}
					}
					catch(System.Exception)
					{
					}
				}
				#endregion

				/// <summary>
				/// Field initializers run before the constructor body, so this list already exists
				/// when LoadDiscountStd fills it.
				/// </summary>
				private List<IDiscount> _allDiscountStd = new List<IDiscount>();
		}
}
