/*
 * Loads the discount implementations found in the application directory and decides which one runs
 * after a given discount. A single, lazily created instance does the loading once. It then reads
 * the default discount system and the semicolon-separated list of additional systems from the cash
 * profile, and adds A1Discount to that chain when the profile enables it. GetChildDiscount walks
 * the chain from the root to the first additional system, and from each additional system to the
 * next one. Otherwise it falls back to a new StdDiscount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Discount;
using QuaneRen.MP2003.Globals.CashDesk;

namespace DorsaLor.Services.Utilities
{
    /// <summary>
    /// Вспомагательный класс для загрузки и использования стандартных скидок
    /// </summary>
    internal class DiscountHelper
    {
        /// <summary>
        /// Loaded discounts, unique by DiscountName; when two types share a name, the first one
        /// loaded is kept.
        /// </summary>
        private readonly List<IDiscount> _allDiscountStd = new List<IDiscount>();
        private readonly string _rootDiscountName;
        private readonly string _childDiscountName;
        /// <summary>
        /// Lock object guarding creation of the single instance.
        /// </summary>
        private static readonly object _synq = new object();
        private static DiscountHelper _discountHelper = null;

        private DiscountHelper()
        {
            // Loading comes first and swallows its own errors, so the profile reading below still
            // runs when no library loads.
            LoadDiscountStd();

            try
            {
                // Any exception in this block is swallowed; the names then stay empty.
                _rootDiscountName = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters
                    .GetStringParameter(CashSPvg
                        .DefaultDiscountSystem) ?? string.Empty; //имя скидочной системы, которая запускается по умолчанию
                _childDiscountName = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters
                    .GetStringParameter(CashSPvg
                        .ChildDiscountSystems) ?? string.Empty; // имена скидочных системы, которые запускаются как дополнительные (если в чеке есть хотя бы одна позиция, на которую нельзя применить основную скидочную систему, то срабатывают дополнительные системы)
                // Example with the flag set to 1: an empty root becomes "A1Discount"; root "X"
                // with children "Y" gives children "Y;A1Discount"; a root already equal to
                // "A1Discount" leaves both names as read.
                if (CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters
                        .GetNumberParameter(CashPvg.EnableA1DiscountSystem).GetValueOrDefault() == 1
                ) //использование A1Discount
                {
                    if (string.IsNullOrEmpty(_rootDiscountName.Trim())) //Если не указаны головные скидки
                    {
                        _rootDiscountName = "A1Discount";
                    }
                    else if (_rootDiscountName != "A1Discount")
                        //Если рутовая скидка не A1Discount, то обязательно регистрируем ее в группу детских
                    {
                        if (string.IsNullOrEmpty(_childDiscountName.Trim()))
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
            catch (Exception)
            {
                // ignored
            }
        }

        public static DiscountHelper Instance
        {
            get
            {
                // The lock covers both the null check and the creation, so concurrent first calls
                // build one instance and load the libraries once.
                lock (_synq)
                {
                    if (_discountHelper == null)
                    {
                        _discountHelper = new DiscountHelper();
                    }

                    return _discountHelper;
                }
            }
        }

        /// <summary>
        /// Получить след.скидочную систему
        /// </summary>
        public IDiscount GetChildDiscount(string currentDiscountName)
        {
            // The child names are compared exactly as split, while only the current name is
            // trimmed.
            var childSystems = _childDiscountName.Split(';');
            if (childSystems.Length > 0)
            {
                // From the root, returns the first child when it is loaded and is not the current
                // discount itself.
                if (currentDiscountName.Trim() == _rootDiscountName.Trim())
                {
                    if (currentDiscountName.Trim() != childSystems[0] &&
                        _allDiscountStd.Exists(d => d.DiscountName == childSystems[0]))
                    {
                        return _allDiscountStd.Find(d => d.DiscountName == childSystems[0]);
                    }
                }
                else
                {
                    // Otherwise finds the current name in the chain and returns the next entry
                    // when it exists, is loaded and differs from the current name. With chain
                    // "Y;A1Discount" and current "Y", the loaded A1Discount is returned; with
                    // current "A1Discount" as the last entry, the method falls through to the
                    // fallback.
                    for (int i = 0; i < childSystems.Length; ++i)
                    {
                        if (currentDiscountName.Trim() == childSystems[i] && i + 1 < childSystems.Length &&
                            currentDiscountName.Trim() != childSystems[i + 1] &&
                            _allDiscountStd.Exists(d => d.DiscountName == childSystems[i + 1]))
                        {
                            return _allDiscountStd.Find(d => d.DiscountName == childSystems[i + 1]);
                        }
                    }
                }
            }

            // When no next discount is found and loaded, the method returns a new StdDiscount
            // instead of null.
            return new StdDiscount();
        }

        private void LoadDiscountStd()
        {
            try
            {
                // Scans only the top level of the application base directory for *.dll files.
                DirectoryInfo exeDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                FileInfo[] listFiles = exeDir.GetFiles("*.dll");

                foreach (var file in listFiles)
                {
                    try
                    {
                        // A file that fails to load or to list its exported types is skipped, and
                        // the remaining files are still scanned.
                        foreach (var type in Assembly.LoadFile(file.FullName).GetExportedTypes())
                        {
                            // Types are matched by interface name, and Activator.CreateInstance
                            // needs a public parameterless constructor; a failure to create one
                            // type skips only that type.
                            if (type.GetInterface("IDiscount") != null)
                            {
                                try
                                {
                                    IDiscount discount =
                                        (IDiscount)Activator.CreateInstance(type); //Создание экземпляра discount'а
                                    if (!_allDiscountStd.Exists(d =>
                                            d.DiscountName == discount
                                                .DiscountName)) //Такая скидка еще не добавлена в список
                                    {
                                        _allDiscountStd.Add(discount);
                                    }
                                }
                                catch (Exception)
                                {
                                    // ignored
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
