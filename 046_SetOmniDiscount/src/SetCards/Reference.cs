namespace SetOmniDiscount.SetCards {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://processing.cards.crystals.ru/")]
    public partial class bonusAccountVO {
        
        private string balanceField;
        
        private long bonusAccountIdField;
        
        private bool bonusAccountIdFieldSpecified;
        
        private bonusAccountTypeVO bonusAccountsTypeVOField;
        
        private bool enabledField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string balance {
            get {
                return this.balanceField;
            }
            set {
                this.balanceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long bonusAccountId {
            get {
                return this.bonusAccountIdField;
            }
            set {
                this.bonusAccountIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bonusAccountIdSpecified {
            get {
                return this.bonusAccountIdFieldSpecified;
            }
            set {
                this.bonusAccountIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bonusAccountTypeVO bonusAccountsTypeVO {
            get {
                return this.bonusAccountsTypeVOField;
            }
            set {
                this.bonusAccountsTypeVOField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://processing.cards.crystals.ru/")]
    public partial class bonusAccountTypeVO {
        
        private bonusAccountsType accountsTypeField;
        
        private bool accountsTypeFieldSpecified;
        
        private long bonusAccountTypeCodeField;
        
        private bool bonusAccountTypeCodeFieldSpecified;
        
        private long bonusAccountTypeIdField;
        
        private bool bonusAccountTypeIdFieldSpecified;
        
        private string bonusAccountsTypeNameField;
        
        private long bonusCourseField;
        
        private bool bonusCourseFieldSpecified;
        
        private bonusAccountVO[] bonusListField;
        
        private long currencyCourseField;
        
        private bool currencyCourseFieldSpecified;
        
        private bool entirePurchaseField;
        
        private long maxPaymentPercentField;
        
        private bool maxPaymentPercentFieldSpecified;
        
        private accountOwnerType ownerTypeField;
        
        private bool ownerTypeFieldSpecified;
        
        private bool writeOffAllAmountAtOnceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bonusAccountsType accountsType {
            get {
                return this.accountsTypeField;
            }
            set {
                this.accountsTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool accountsTypeSpecified {
            get {
                return this.accountsTypeFieldSpecified;
            }
            set {
                this.accountsTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long bonusAccountTypeCode {
            get {
                return this.bonusAccountTypeCodeField;
            }
            set {
                this.bonusAccountTypeCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bonusAccountTypeCodeSpecified {
            get {
                return this.bonusAccountTypeCodeFieldSpecified;
            }
            set {
                this.bonusAccountTypeCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long bonusAccountTypeId {
            get {
                return this.bonusAccountTypeIdField;
            }
            set {
                this.bonusAccountTypeIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bonusAccountTypeIdSpecified {
            get {
                return this.bonusAccountTypeIdFieldSpecified;
            }
            set {
                this.bonusAccountTypeIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string bonusAccountsTypeName {
            get {
                return this.bonusAccountsTypeNameField;
            }
            set {
                this.bonusAccountsTypeNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long bonusCourse {
            get {
                return this.bonusCourseField;
            }
            set {
                this.bonusCourseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bonusCourseSpecified {
            get {
                return this.bonusCourseFieldSpecified;
            }
            set {
                this.bonusCourseFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("bonusList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public bonusAccountVO[] bonusList {
            get {
                return this.bonusListField;
            }
            set {
                this.bonusListField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long currencyCourse {
            get {
                return this.currencyCourseField;
            }
            set {
                this.currencyCourseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool currencyCourseSpecified {
            get {
                return this.currencyCourseFieldSpecified;
            }
            set {
                this.currencyCourseFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool entirePurchase {
            get {
                return this.entirePurchaseField;
            }
            set {
                this.entirePurchaseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long maxPaymentPercent {
            get {
                return this.maxPaymentPercentField;
            }
            set {
                this.maxPaymentPercentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxPaymentPercentSpecified {
            get {
                return this.maxPaymentPercentFieldSpecified;
            }
            set {
                this.maxPaymentPercentFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public accountOwnerType ownerType {
            get {
                return this.ownerTypeField;
            }
            set {
                this.ownerTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ownerTypeSpecified {
            get {
                return this.ownerTypeFieldSpecified;
            }
            set {
                this.ownerTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool writeOffAllAmountAtOnce {
            get {
                return this.writeOffAllAmountAtOnceField;
            }
            set {
                this.writeOffAllAmountAtOnceField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://processing.cards.crystals.ru/")]
    public partial class cardStatusResponce {
        
        private string cardNumberField;
        
        private cardStatus cardStatusField;
        
        private bool cardStatusFieldSpecified;
        
        private cardTypes cardTypesField;
        
        private bool cardTypesFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cardNumber {
            get {
                return this.cardNumberField;
            }
            set {
                this.cardNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public cardStatus cardStatus {
            get {
                return this.cardStatusField;
            }
            set {
                this.cardStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cardStatusSpecified {
            get {
                return this.cardStatusFieldSpecified;
            }
            set {
                this.cardStatusFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public cardTypes cardTypes {
            get {
                return this.cardTypesField;
            }
            set {
                this.cardTypesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cardTypesSpecified {
            get {
                return this.cardTypesFieldSpecified;
            }
            set {
                this.cardTypesFieldSpecified = value;
            }
        }
    }
}
