/*
 * Serializes packs and their quantities into an indented XML string under a packs root element,
 * and parses such strings back into AddedPack objects. Each Create method calls PrepareWriters,
 * writes pack elements through AddPack or AddOrderedPack, calls ProceedWritersClosing, and returns
 * the buffered text. The writer and buffer are instance fields that are replaced on every call, so
 * one instance must not build two strings at the same time. The static parsers load the XML into a
 * DataSet with DTDs prohibited and no resolver. They then take the table named after the pack
 * element and map its rows with a constructor-based mapper that reads the same four columns the
 * writers emit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreatorse;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.CustomParameterCreators;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using QuaneRen.WebSolutions.MobileWebSteward;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.PluginParametersHelper
{
    public class AddedPackesParameterHelper
    {
        /// <summary>
        /// Per-call state shared by PrepareWriters, the Create methods and ProceedWritersClosing.
        /// Each Create call replaces all three fields.
        /// </summary>
        private XmlWriterSettings settings;
        private StringBuilder stringBuilder;
        private XmlWriter xmlWriter;

        private void PrepareWriters()
        {
            settings = new XmlWriterSettings();
            settings = new XmlWriterSettings();
            // No declaration is emitted, so the WriteStartDocument call adds no text and the
            // string begins with the packs root element.
            settings.OmitXmlDeclaration = true;
            settings.Encoding = Encoding.Unicode;
            settings.Indent = true;
            stringBuilder = new StringBuilder();
            xmlWriter = XmlWriter.Create(stringBuilder, settings);
            xmlWriter.WriteStartDocument();
            // The root element is opened here and closed in ProceedWritersClosing, so every pack
            // written between these two calls becomes a child of the root.
            xmlWriter.WriteStartElement(PackParameterConstants.PacksElementName);
        }


        private void ProceedWritersClosing()
        {
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            // Flush and Close must run before stringBuilder is read. Without them, buffered
            // output, including the closing root tag, could be missing from the returned string.
            xmlWriter.Flush();
            xmlWriter.Close();
        }

        public string CreateAddedPacksParameter(IEnumerable<CapturedArticlePack> packs)
        {
            PrepareWriters();

            // An empty sequence still produces a root element with no pack children. A null
            // sequence throws NullReferenceException when the loop starts.
            foreach (CapturedArticlePack pack in packs)
            {
                // The pack's own Count is used as the quantity written for it.
                AddPack(pack,pack.Count, xmlWriter);
            }
            
            ProceedWritersClosing();
            return stringBuilder.ToString();
        }

        public string CreateAddedPackParameter(CapturedArticlePack pack)
        {
            PrepareWriters();

            AddPack(pack, pack.Count, xmlWriter);

            ProceedWritersClosing();
            return stringBuilder.ToString();
        }

        public string CreateAddedTarificationItem(Int32 packId)
        {
            PrepareWriters();

            // Writes a quantity of amount 1 of type uT, built with the two-argument Quantity
            // constructor.
            Quantity quantity = new Quantity(1, Quantity.QuantityTypes.uT);

            AddPack(packId, quantity, xmlWriter);

            ProceedWritersClosing();
            return stringBuilder.ToString();
        }


        public string CreateAddedModifacatorParameter(Int32 packId, Quantity quantity)
        {
            PrepareWriters();

            AddPack(packId, quantity, xmlWriter);

            ProceedWritersClosing();
            return stringBuilder.ToString();
        }


        public string CreateOrderedPackParameter(OrderedArticlePack pack, Quantity quantity)
        {
            PrepareWriters();

            AddOrderedPack(pack, quantity, xmlWriter);

            ProceedWritersClosing();
            return stringBuilder.ToString();
        }

        public static IEnumerable<AddedPack> CreatePacksFromParameterString(string parameterString)
        {
            if (parameterString == null)
            {
                throw new ArgumentNullException("parameterString");
            }

            // ReadXml infers a schema from the XML: each pack element becomes a row of a table
            // named after it, and its child elements become columns.
            DataSet ds = new DataSet();
            DataTable table;
            using (TextReader stringReader = new StringReader(parameterString))
            using (XmlReader xmlReader = XmlReader.Create(stringReader, CreateSafeReaderSettings()))
            {
                try
                {
                    ds.ReadXml(xmlReader);
                }
                catch
                {
                    throw;
                }
            }
            // DataSet.Tables returns null when no table has this name, for example when the root
            // has no pack children. In that case the mapper receives null.
            table = ds.Tables[PackParameterConstants.PackElementName];

            return new AddedPackMapper().CreateFromTable(table);
        }

        public static IEnumerable<AddedPack> CreateOrderedPacksFromParameterString(string parameterString)
        {
            if (parameterString == null)
            {
                throw new ArgumentNullException("parameterString");
            }

            DataSet ds = new DataSet();
            DataTable table;
            using (TextReader stringReader = new StringReader(parameterString))
            using (XmlReader xmlReader = XmlReader.Create(stringReader, CreateSafeReaderSettings()))
            {
                try
                {
                    ds.ReadXml(xmlReader);
                }
                catch
                {
                    throw;
                }
            }
            table = ds.Tables[PackParameterConstants.PackElementName];

            // The same parse as CreatePacksFromParameterString, but the mapper takes the id from
            // the item id column, so each AddedPack.PackId holds an item id.
            return new OrderedPackItemMapper().CreateFromTable(table);
        }

        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // Prohibit makes the reader throw XmlException on any DTD. A null resolver means no
            // external resources are fetched.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            // Skipping whitespace keeps the indentation added by the writer from turning into text
            // nodes while ReadXml builds the table.
            readerSettings.IgnoreWhitespace = true;
            return readerSettings;
        }




        private static void AddPack(ArticlePack pack, Quantity quantity, XmlWriter writer)
        {
            // Reduces the pack to its PackPrimaryKey.PackId and writes it through the id-based
            // overload.
            AddPack(pack.PackPrimaryKey.PackId, quantity, writer);
        }

        private static void AddPack(Int32 packId, Quantity quantity, XmlWriter writer)
        {
            // Writes one pack element with children in this order: pack id, amount, quantity type
            // as an integer, and pack type as an integer. AddedPackMapper reads exactly these
            // columns back.
            writer.WriteStartElement(PackParameterConstants.PackElementName);

            writer.WriteStartElement(PackParameterConstants.PackIdElementName);
            writer.WriteValue(packId);
            writer.WriteEndElement();


            writer.WriteStartElement(PackParameterConstants.QuantityElementName);
            writer.WriteValue(quantity.Amount);
            writer.WriteEndElement();


            writer.WriteStartElement(PackParameterConstants.QuantityTypeElementName);
            writer.WriteValue((Int32)quantity.Type);
            writer.WriteEndElement();

            writer.WriteStartElement(PackParameterConstants.QuantityPackTypeElementName);
            writer.WriteValue((Int32)quantity.PartialType);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        private static void AddOrderedPack(OrderedArticlePack pack, Quantity quantity, XmlWriter writer )
        {
            writer.WriteStartElement(PackParameterConstants.PackElementName);

            // Writes the ordered pack's ItemID where AddPack writes a pack id. The other three
            // children are identical, which lets OrderedPackItemMapper reuse
            // QuantityParameterCreator.
            writer.WriteStartElement(PackParameterConstants.ItemIdElementName);
            writer.WriteValue(pack.ItemID);
            writer.WriteEndElement();
            

            writer.WriteStartElement(PackParameterConstants.QuantityElementName);
            writer.WriteValue(quantity.Amount);
            writer.WriteEndElement();


            writer.WriteStartElement(PackParameterConstants.QuantityTypeElementName);
            writer.WriteValue((Int32)quantity.Type);
            writer.WriteEndElement();

            writer.WriteStartElement(PackParameterConstants.QuantityPackTypeElementName);
            writer.WriteValue((Int32)quantity.PartialType);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

    }



    #region AddedPackMapper
    /// <summary>
    /// Lists its creators in the same order as the parameters of the AddedPack(int, Quantity)
    /// constructor. The first reads the pack id column as Int32; the second combines the amount,
    /// quantity type and pack type columns into a Quantity.
    /// </summary>
    class AddedPackMapper : ConstructorBasedReflectionMapper<AddedPack>
    {
        protected override IEnumerable<IParameterCreator> GetConstructorParameterCreators()
        {
            return
                new List<IParameterCreator>
                    {
                        new SingleFieldParameterCreator(PackParameterConstants.PackIdElementName, DataType.Int32),
                        new QuantityParameterCreator(PackParameterConstants.QuantityElementName,
                                                     PackParameterConstants.QuantityTypeElementName,
                                                     PackParameterConstants.QuantityPackTypeElementName)
                    };
        }
    }
    #endregion

    #region OrderedPackItemMapper
    /// <summary>
    /// Differs from AddedPackMapper only in reading the item id column for the constructor's int
    /// parameter.
    /// </summary>
    internal class OrderedPackItemMapper : ConstructorBasedReflectionMapper<AddedPack>
    {
        protected override IEnumerable<IParameterCreator> GetConstructorParameterCreators()
        {
            return
                new List<IParameterCreator>
                    {
                        new SingleFieldParameterCreator(PackParameterConstants.ItemIdElementName, DataType.Int32),
                        new QuantityParameterCreator(PackParameterConstants.QuantityElementName,
                                                     PackParameterConstants.QuantityTypeElementName,
                                                     PackParameterConstants.QuantityPackTypeElementName)
                    };
        }
    }
    #endregion
}
