/*
 * Pairs an article with a pack as one value; both references are set once in the constructor and
 * exposed only through read-only properties.
 */
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Упаковка вместе с её товаром: то, что продаёт терминал.
    /// </summary>
    internal class PackedArticle
    {
        private BaseArticle article;
        private Pack pack;

        /// <summary>
        /// Neither argument is checked, so a null is stored as given.
        /// </summary>
        public PackedArticle(BaseArticle article, Pack pack)
        {
            this.article = article;
            this.pack = pack;
        }

        public BaseArticle Article
        {
            get { return article; }
        }

        public Pack Pack
        {
            get { return pack; }
        }
    }
}
