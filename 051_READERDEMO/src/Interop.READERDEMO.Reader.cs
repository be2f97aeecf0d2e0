namespace READERDEMO
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The reader interface of the READERDEMO RegulaReader component: the results of the last
    /// processed document, by result type and index.
    /// </summary>
    [ComImport]
    [Guid("DAE65F4E-7A0F-4928-A7C8-3ED4C022773F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRegulaReader
    {
        /// <summary>How many results of the type the last document gave (0 when none).</summary>
        [DispId(1)]
        int IsReaderResultTypeAvailable(int AType);

        /// <summary>The result of the type at the index as XML text.</summary>
        [DispId(2)]
        object CheckReaderResultXML(int AType, int AIndex, int AOutput);
    }

    /// <summary>
    /// The component as its clients create it (new RegulaReader()): the reader interface and its events.
    /// </summary>
    [ComImport]
    [Guid("DAE65F4E-7A0F-4928-A7C8-3ED4C022773F")]
    [CoClass(typeof(RegulaReaderClass))]
    public interface RegulaReader : IRegulaReader, IRegulaReaderEvents_Event
    {
    }

    /// <summary>
    /// The logical type of a text field in the field-analysis result (the Type element of each
    /// Document_Field_Analysis_Info).
    /// </summary>
    public enum eVisualFieldType
    {
        RCCF_IC_FULL_DOCUMENT_NUMBER = 1,
        RCCF_IC_FULL_SURNAME = 2,
        RCCF_IC_FULL_CITIZEN_FIRST_NAME = 3,
        RCCF_IC_FULL_CITIZEN_BIRTHDAY = 4,
        RCCF_IC_FULL_PASSPORTRF_VALID_TO = 5,
        RCCF_PDF417_RUFMSMIGRATIONN_CARD_INDIVIDUAL_REGNUMBER = 6,
        RCCF_PDF417_RUFMSMIGRATIONN_PASSPORTRF_NUMBER = 7,
        RCCF_PDF417_RUFMSMIGRATION_CARD_ORGANIZATION_REGNUMBER = 8,
    }
}
