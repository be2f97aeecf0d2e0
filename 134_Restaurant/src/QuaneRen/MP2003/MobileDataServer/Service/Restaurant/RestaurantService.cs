/*
 * Exposes restaurant order and place operations as an IRestaurantService object that, being a
 * MarshalByRefObject, can be called through a remoting proxy from another application domain while
 * its code runs where it was created. It keeps no fields of its own. Each working method looks up
 * the object returned by RestaurantServiceImpl.GetUniqueInstance() at call time, forwards its
 * arguments unchanged, and returns that object's result as is. Any order, place or block state is
 * therefore held by that object rather than here, and this class adds no validation, locking or
 * call-order rules of its own.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.MobileDataServer.Service.Restaurant
{
    /// <summary>
    /// Serves as a wrapper for RestaurantServiceImpl singleton.
    /// </summary>
    public class RestaurantService : MarshalByRefObject, IRestaurantService
    {
         #region IRestaurantService Members

        public double CurrencyBaseMinBanknote
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string[] Header
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string[] Footer
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string CashierName
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string CurrencyBaseName
        {
            get { throw new NotImplementedException(); }
        }

        public int CurrencyBaseDecimalPlace
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsOpen
        {
            get { throw new NotImplementedException(); }
        }
        #endregion

        #region IRestaurantService Members


        /// <summary>
        /// The instance is fetched on every call instead of being kept in a field, which keeps this
        /// wrapper stateless; the answer comes straight from the implementation.
        /// </summary>
        public bool IsRunning()
        {
            return RestaurantServiceImpl.GetUniqueInstance().IsRunning();
        }

        /// <summary>
        /// The cash desk id, the order and the releaseBlock flag are passed through untouched, and
        /// the returned int is whatever the implementation returns, with no checking or translation
        /// here.
        /// </summary>
        public int SaveOrder(int cashDeskId, Order order, bool releaseBlock)
        {
            return RestaurantServiceImpl.GetUniqueInstance().SaveOrder(cashDeskId, order, releaseBlock);
        }


        /// <summary>
        /// A null order is not checked here; how it is handled is left entirely to the
        /// implementation.
        /// </summary>
        public void DeleteOrder(int cashDeskId, Order order)
        {
            RestaurantServiceImpl.GetUniqueInstance().DeleteOrder(cashDeskId, order);
        }

        /// <summary>
        /// This overload carries the cash desk and maps to the three-argument ReleaseBlock of the
        /// implementation. The two-argument overload below maps to the two-argument one, so the
        /// overload a caller picks here decides which implementation method runs.
        /// </summary>
        public void ReleaseBlock(int cashDeskId, int hallId, int placeId)
        {
            RestaurantServiceImpl.GetUniqueInstance().ReleaseBlock(cashDeskId, hallId, placeId);
        }

        public void ReleaseBlock(int hallId, int placeId)
        {
            RestaurantServiceImpl.GetUniqueInstance().ReleaseBlock(hallId, placeId);
        }

        /// <summary>
        /// The array is handed back as received, so an empty or null result from the implementation
        /// reaches the caller unchanged.
        /// </summary>
        public Order[] GetOrders(int cashDeskId, int hallId, int placeId)
        {
            return RestaurantServiceImpl.GetUniqueInstance().GetOrders(cashDeskId, hallId, placeId);
        }

        /// <summary>
        /// Unlike GetOrders, this lookup is by hall and cashier rather than by cash desk and place;
        /// both arguments are forwarded in the order received.
        /// </summary>
        public Order[] GetOrdersByCashier(int hallId, int cashierId)
        {
            return RestaurantServiceImpl.GetUniqueInstance().GetOrdersByCashier(hallId, cashierId);
        }

        /// <summary>
        /// Cash desk, hall, place and order number are forwarded in the same order as received, and
        /// the single order returned is passed back without inspection.
        /// </summary>
        public Order GetOrder(int cashDeskId, int hallId, int placeId, int orderNumber)
        {
            return RestaurantServiceImpl.GetUniqueInstance().GetOrder(cashDeskId, hallId, placeId, orderNumber);
        }

        /// <summary>
        /// The implementation's dictionary is returned directly; no keys are added, removed or
        /// filtered in this class.
        /// </summary>
        public Dictionary<int, PlaceStatus> GetPlacesStatus(int cashDeskId, int hallId)
        {
            return RestaurantServiceImpl.GetUniqueInstance().GetPlacesStatus(cashDeskId, hallId);
        }

        /// <summary>
        /// No numbering is done in this class, so the next order number comes entirely from the
        /// implementation.
        /// </summary>
        public int GetNextOrderNum()
        {
            return RestaurantServiceImpl.GetUniqueInstance().GetNextOrderNum();
        }

        /// <summary>
        /// Forwarding the ping means a remote caller's call actually reaches the implementation
        /// rather than ending at this wrapper.
        /// </summary>
        public void Ping()
        {
            RestaurantServiceImpl.GetUniqueInstance().Ping();
        }

        /// <summary>
        /// The place number is resolved from a hall id and an order number by the implementation
        /// alone.
        /// </summary>
        public int GetPlaceNumber(int hallId, int orderNumber)
        {
            return RestaurantServiceImpl.GetUniqueInstance().GetPlaceNumber(hallId, orderNumber);
        }

        public long PayOrder(long orderNum, decimal cash, decimal cashless, decimal other)
        {
            throw new NotImplementedException();
        }

        public void OpenWorkDay()
        {
            throw new NotImplementedException();
        }

        public void CloseWorkDay()
        {
            throw new NotImplementedException();
        }

        public void PrintReport(QuaneRen.Devices.Printers.ReportType reportType)
        {
            throw new NotImplementedException();
        }

        public object GetCashInToken()
        {
            throw new NotImplementedException();
        }

        public void PrintBill(long orderNumber, int chairNumber, int placeNumber, decimal receiptSum)
        {
            throw new NotImplementedException();
        }

        public void CancelOrder(string orderNum)
        {
            throw new NotImplementedException();
        }

        public void AddRefaundItem(string code, decimal qty, decimal discount, decimal price, string artName)
        {
            throw new NotImplementedException();
        }

        public bool IsStartWorkDay()
        {
            throw new NotImplementedException();
        }

        public void CreateRollback(long chequeNumber, string cashierName)
        {
            throw new NotImplementedException();
        }

        public void CashOut(decimal sum, string cashierName)
        {
            throw new NotImplementedException();
        }

        public void CashIn(decimal sum, string cashierName)
        {
            throw new NotImplementedException();
        }

        public long CreateOrderRefund(decimal cash, decimal cashless, string cashierName, out string uid)
        {
            throw new NotImplementedException();
        }

        public void PrintTestReceipt()
        {
            throw new NotImplementedException();
        }

        public void PrintReceiptCopy(long? number)
        {
            throw new NotImplementedException();
        }

        public void PrintText(string line)
        {
            throw new NotImplementedException();
        }

        public void PrintTextCenter(string line, char sym)
        {
            throw new NotImplementedException();
        }

        public void PrintText(string lineOne, string lineTwo)
        {
            throw new NotImplementedException();
        }

        public void EndPrint(bool isCheque)
        {
            throw new NotImplementedException();
        }

        public long GetNextChequeNumber()
        {
            throw new NotImplementedException();
        }

        public object GetCurrencyReports()
        {
            throw new NotImplementedException();
        }
		
		#endregion
    }
}
