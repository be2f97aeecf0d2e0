using System;
using System.Xml.Serialization;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/RSDataSet.xsd")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://tempuri.org/RSDataSet.xsd", IsNullable=false)]
	public partial class RSDataSet {
		
		private object[] itemsField;
		
		[System.Xml.Serialization.XmlElementAttribute("RSHALL", typeof(RSDataSetRSHALL))]
		[System.Xml.Serialization.XmlElementAttribute("RSORDER", typeof(RSDataSetRSORDER))]
		[System.Xml.Serialization.XmlElementAttribute("RSPLACE", typeof(RSDataSetRSPLACE))]
		public object[] Items {
			get {
				return this.itemsField;
			}
			set {
				this.itemsField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/RSDataSet.xsd")]
	public partial class RSDataSetRSORDER {
		
		private int rSORDERNUMField;
		
		private int rSHALLIDField;
		
		private int rSPLACEIDField;
		
		private byte[] rSORDERDATAField;
		
		private int rSORDERCASHIERIDField;
		
		private decimal rSORDERSUMField;
		
		private decimal rSORDERDISCOUNTField;
		
		private int rSORDERGUESTCOUNTField;
		
		private int rSORDERSTATUSField;
		
		private string rSORDEROPENTIMEField;

        private string rSORDERCHANGETIMEField;
		
		public int RSORDERNUM {
			get {
				return this.rSORDERNUMField;
			}
			set {
				this.rSORDERNUMField = value;
			}
		}
		
		public int RSHALLID {
			get {
				return this.rSHALLIDField;
			}
			set {
				this.rSHALLIDField = value;
			}
		}
		
		public int RSPLACEID {
			get {
				return this.rSPLACEIDField;
			}
			set {
				this.rSPLACEIDField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
		public byte[] RSORDERDATA {
			get {
				return this.rSORDERDATAField;
			}
			set {
				this.rSORDERDATAField = value;
			}
		}
		
		public int RSORDERCASHIERID {
			get {
				return this.rSORDERCASHIERIDField;
			}
			set {
				this.rSORDERCASHIERIDField = value;
			}
		}
		
		public decimal RSORDERSUM {
			get {
				return this.rSORDERSUMField;
			}
			set {
				this.rSORDERSUMField = value;
			}
		}
		
		public decimal RSORDERDISCOUNT {
			get {
				return this.rSORDERDISCOUNTField;
			}
			set {
				this.rSORDERDISCOUNTField = value;
			}
		}
		
		public int RSORDERGUESTCOUNT {
			get {
				return this.rSORDERGUESTCOUNTField;
			}
			set {
				this.rSORDERGUESTCOUNTField = value;
			}
		}
		
		public int RSORDERSTATUS {
			get {
				return this.rSORDERSTATUSField;
			}
			set {
				this.rSORDERSTATUSField = value;
			}
		}
		
		public string RSORDEROPENTIME {
			get {
				return this.rSORDEROPENTIMEField;
			}
			set {
				this.rSORDEROPENTIMEField = value;
			}
		}
		
        public string RSORDERCHANGETIME
        {
			get {
				return this.rSORDERCHANGETIMEField;
			}
			set {
				this.rSORDERCHANGETIMEField = value;
			}
        }

        
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/RSDataSet.xsd")]
	public partial class RSDataSetRSPLACE {
		
		private int rSPLACEIDField;
		
		private int rSHALLIDField;
		
		private string rSPLACEBLOCKDATEField;
		
		private int rSPLACEBLOCKNUMField;
		
		private bool rSPLACEBLOCKNUMFieldSpecified;
		
		public int RSPLACEID {
			get {
				return this.rSPLACEIDField;
			}
			set {
				this.rSPLACEIDField = value;
			}
		}
		
		public int RSHALLID {
			get {
				return this.rSHALLIDField;
			}
			set {
				this.rSHALLIDField = value;
			}
		}
		
		public string RSPLACEBLOCKDATE {
			get {
				return this.rSPLACEBLOCKDATEField;
			}
			set {
				this.rSPLACEBLOCKDATEField = value;
			}
		}
		
		public int RSPLACEBLOCKNUM {
			get {
				return this.rSPLACEBLOCKNUMField;
			}
			set {
				this.rSPLACEBLOCKNUMField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool RSPLACEBLOCKNUMSpecified {
			get {
				return this.rSPLACEBLOCKNUMFieldSpecified;
			}
			set {
				this.rSPLACEBLOCKNUMFieldSpecified = value;
			}
		}
	}
