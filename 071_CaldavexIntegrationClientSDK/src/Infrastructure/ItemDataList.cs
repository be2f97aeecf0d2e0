/*
 * Wraps response arrays of item data and gift certificates in the SDK's list interfaces. Each list
 * holds one forward cursor that every caller moves, and Reset rewinds it to before the first
 * element. A null array becomes an empty list, so MoveNext then returns false at once.
 */
using System.Collections.Generic;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.GiftCertificate;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Данные идентификатора ответа, перебираемые через IItemDataList (одна позиция на всех, Reset - сначала).
    /// </summary>
    public class ItemDataList : IItemDataList
    {
        /// <summary>
        /// Storing the List enumerator as the interface boxes it once, so each MoveNext advances
        /// that same boxed cursor instead of a copy of it.
        /// </summary>
        private readonly IEnumerator<ItemData> enumerator;

        public ItemDataList(ItemData[] source)
        {
            enumerator = new List<ItemData>(source ?? new ItemData[0]).GetEnumerator();
        }

        IItemData IItemDataList.Current => enumerator.Current;

        bool IItemDataList.MoveNext()
        {
            return enumerator.MoveNext();
        }

        void IItemDataList.Reset()
        {
            enumerator.Reset();
        }
    }

    /// <summary>
    /// Подарочные сертификаты ответа, перебираемые через IGiftCertificateList.
    /// </summary>
    public class GiftCertificateList : IGiftCertificateList
    {
        /// <summary>
        /// Boxed once in the same way as in ItemDataList, so all calls share one position.
        /// </summary>
        private readonly IEnumerator<GiftCertificate> enumerator;

        public GiftCertificateList(GiftCertificate[] source)
        {
            enumerator = new List<GiftCertificate>(source ?? new GiftCertificate[0]).GetEnumerator();
        }

        IGiftCertificate IGiftCertificateList.Current => enumerator.Current;

        bool IGiftCertificateList.MoveNext()
        {
            return enumerator.MoveNext();
        }

        void IGiftCertificateList.Reset()
        {
            enumerator.Reset();
        }
    }
}
