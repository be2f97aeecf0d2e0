using System.Collections.Generic;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.OnlineServices;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.RestaurantServiceSupport
{
    /// <summary>
    /// Обертка для вызова методов реплицированного онлайн-сервиса ресторана
    /// </summary>
    class RestaurantServiceExecutor
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, so the methods below call it
        /// without a null check.
        /// </summary>
        QuaneRen.MP2003.OnlineServices.RestaurantServiceProxy restaurantServiceProxy;


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="restaurantServiceProxy">Прокси к удаленному сервису</param>
        public RestaurantServiceExecutor( QuaneRen.MP2003.OnlineServices.RestaurantServiceProxy restaurantServiceProxy )
        {
            // Fails at construction rather than on the first remote call, where the null would
            // surface wrapped as a service error.
            if( restaurantServiceProxy == null )
            {
                throw new System.ArgumentNullException( "restaurantServiceProxy" );
            }
            this.restaurantServiceProxy = restaurantServiceProxy;
        }


        /// <summary>
        /// Освобождение резервирования.
        /// </summary>
        /// <param name="cashDeskId">Идентификатор кассы.</param>
        /// <param name="hallId">Идентификатор зала.</param>
        /// <param name="placeId">Идентификатор столика.</param>
        public void ReleaseBlock( int cashDeskId, int hallId, int placeId )
        {
            // Any failure of the remote call, transport or server side, reaches callers only as
            // RestaurantServiceException with the original kept as the inner exception.
            try
            {
                this.restaurantServiceProxy.ReleaseBlock( cashDeskId, hallId, placeId );
            }
            catch( System.Exception ex )
            {
                throw new RestaurantServiceException( CultureStrings.RestaurantServiceProxyInteractError, ex );
            }
        }


        /// <summary>
        /// Получить заказ по идентификатору.
        /// </summary>
        /// <param name="cashDeskId">Идентификатор кассы.</param>
        /// <param name="hallId">Идентификатор зала.</param>
        /// <param name="placeId">Идентификатор столика.</param>
        /// <param name="orderNumber">Номер заказа.</param>
        /// <returns>Заказ.</returns>
        public QuaneRen.MP2003.Globals.ServiceInterfaces.Order GetOrder( int cashDeskId, int hallId, int placeId, int orderNumber )
        {
            try
            {
                // The returned order comes straight from the proxy; a missing order is whatever
                // the proxy returns, with no extra check here.
                return this.restaurantServiceProxy.GetOrder( cashDeskId, hallId, placeId, orderNumber );
            }
            catch( System.Exception ex )
            {
                throw new RestaurantServiceException( CultureStrings.RestaurantServiceProxyInteractError, ex );
            }
        }

        /// <summary>
        /// Получить все заказы.
        /// </summary>
        /// <param name="cashDeskId">Идентификатор кассы.</param>
        /// <param name="hallId">Идентификатор зала.</param>
        /// <param name="placeId">Идентификатор столика.</param>
        /// <returns>Массив заказов</returns>
        public QuaneRen.MP2003.Globals.ServiceInterfaces.Order[] GetOrders( int cashDeskId, int hallId, int placeId )
        {
            try
            {
                // An empty result is passed through as the proxy returns it.
                return this.restaurantServiceProxy.GetOrders( cashDeskId, hallId, placeId );
            }
            catch( System.Exception ex )
            {
                throw new RestaurantServiceException( CultureStrings.RestaurantServiceProxyInteractError, ex );
            }
        }


        /// <summary>
        /// Получить статусы всех столиков для зала.
        /// </summary>
        /// <param name="cashDeskId">Идентификатор кассы.</param>
        /// <param name="hallId">Идентификатор зала.</param>
        /// <returns>Статусы столиков для зала.</returns>
        public Dictionary<int, PlaceStatus> GetPlacesStatus( int cashDeskId, int hallId )
        {
            try
            {
                // The dictionary is keyed by an int per table as the proxy supplies it; it is
                // returned without copying or filtering.
                return this.restaurantServiceProxy.GetPlacesStatus( cashDeskId, hallId );
            }
            catch( System.Exception ex )
            {
                throw new RestaurantServiceException( CultureStrings.RestaurantServiceProxyInteractError, ex );
            }
        }


        /// <summary>
        /// Удалить заказ.
        /// </summary>
        /// <param name="cashDeskId">Идентификатор кассы.</param>
        /// <param name="order">Заказ.</param>
        public void DeleteOrder( int cashDeskId, Order order )
        {
            // Checked before the try block so a null order throws ArgumentNullException itself
            // instead of being wrapped as a service error.
            if( order == null )
            {
                throw new System.ArgumentNullException( "order" );
            }

            try
            {
                this.restaurantServiceProxy.DeleteOrder( cashDeskId, order );
            }
            catch( System.Exception ex )
            {
                throw new RestaurantServiceException( CultureStrings.RestaurantServiceProxyInteractError, ex );
            }
        }


        /// <summary>
        /// Сохранить заказ.
        /// </summary>
        /// <param name="cashDeskId">Идентификатор кассы.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="releaseBlock">Флаг освобождения резервирования.</param>
        /// <returns>Код результата.</returns>
        public int SaveOrder( int cashDeskId, Order order, bool releaseBlock )
        {
            // Unlike the other methods, exceptions from this call are not wrapped, so callers see
            // the proxy's own exception types, and the int result code is passed through
            // unchanged.
            return this.restaurantServiceProxy.SaveOrder( cashDeskId, order, releaseBlock );
        }
    }
}
