/*
 * Extends the stored virtual-device record with the live objects it refers to: an article, a pack
 * and six devices (input, output, action, payment, receipt printer, ticket). The property setters
 * reject null and, except for Article, copy the new object's DbId into the matching id field, so
 * the stored ids follow the assigned objects. IsInIntegrityState reports whether the pack and
 * every device are present with their drivers loaded. EqualsByContent, CloneTo and Clone each
 * handle the base-class part first and then the eight references one by one, and EqualsByContent
 * treats a null on both sides as a match.
 */
using System;

using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
	/// <summary>
	/// Additionaly to StoredVirtualDevice stores further configuration settings
	/// </summary>
	[Serializable]    
	public sealed class VirtualDevice : StoredVirtualDevice, ICloneable
	{               
        #region ctor

        /// <summary>
        /// Leaves all eight references null, so IsInIntegrityState is false until they are set;
        /// Clone starts from this constructor.
        /// </summary>
        public VirtualDevice()
        { }

        /// <summary>
        /// Copies the stored part through the base constructor, then assigns the eight references
        /// straight to the fields. Because the setters are bypassed, null arguments are accepted
        /// here and the id fields are not updated from these objects' DbId values.
        /// </summary>
        public VirtualDevice(
            StoredVirtualDevice storedVirtualDevice,
            BaseArticle article,
            Pack pack,
            QuaneRen.MP2003.DeviceSupport.Entities.Device inputDevice,
            QuaneRen.MP2003.DeviceSupport.Entities.Device outputDevice,
            QuaneRen.MP2003.DeviceSupport.Entities.Device actionDevice,
            QuaneRen.MP2003.DeviceSupport.Entities.Device paymentDevice, 
            QuaneRen.MP2003.DeviceSupport.Entities.Device receiptPrinter, 
            QuaneRen.MP2003.DeviceSupport.Entities.Device ticketDevice)
            :base(storedVirtualDevice)
		{
			this.article = article;
			this.pack = pack;			
			this.inputDevice = inputDevice;
			this.outputDevice = outputDevice;		
			this.actionDevice = actionDevice;
			this.paymentDevice = paymentDevice;
            this.receiptPrinter = receiptPrinter;
            this.ticketDevice = ticketDevice;

		}

		#endregion
	
		#region Public props
                
		/// <summary>
		/// Unlike the other setters, this one keeps no id field in step, and the article plays no
		/// part in IsInIntegrityState.
		/// </summary>
		public BaseArticle Article
		{
			get { return this.article; }
			set 
			{
				// A null value throws before anything changes, so the property can only move from
				// one article to another.
				if (value == null)
					throw new ArgumentNullException("value");

				this.article = value; 
			}
		}

		public Pack Pack
		{
			get { return this.pack; }
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("value");

				// Keeps packID equal to the new pack's DbId; assigning the field alone would leave
				// the stored id pointing at the previous pack.
				this.pack = value;
				this.packID = this.pack.DbId;
			}
		}

		/// <summary>
		/// Configured InputDevice for current VD
		/// </summary>
		public QuaneRen.MP2003.DeviceSupport.Entities.Device InputDevice
		{
			get { return this.inputDevice; }
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("value");
				
				this.inputDevice = value;
				// The field is set before its DbId is read, so the id comes from the object just
				// assigned; the same order repeats in each device setter below.
				this.inputDeviceId = this.inputDevice.DbId;
			}
		}

		public QuaneRen.MP2003.DeviceSupport.Entities.Device OutputDevice
		{
			get { return this.outputDevice; }
			set 
			{ 						
				if (value == null)
					throw new ArgumentNullException("value");

				this.outputDevice = value; 
				this.outputDeviceId = this.outputDevice.DbId;
			}
		}

		public QuaneRen.MP2003.DeviceSupport.Entities.Device ActionDevice
		{
			get { return this.actionDevice; }
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("value");
				
				this.actionDevice = value;
				this.actionDeviceId = this.actionDevice.DbId;
			}
		}

		public QuaneRen.MP2003.DeviceSupport.Entities.Device PaymentDevice
		{
			get { return this.paymentDevice; }
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("value");
				
				this.paymentDevice = value;
				this.paymentDeviceId = this.paymentDevice.DbId;
			}
		}

		public QuaneRen.MP2003.DeviceSupport.Entities.Device ReceiptPrinter
		{
			get { return receiptPrinter; }
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("value");
				
				receiptPrinter = value;
				receiptPrinterId = receiptPrinter.DbId;
			}
		}

        public QuaneRen.MP2003.DeviceSupport.Entities.Device TicketDevice
		{
			get { return ticketDevice; }
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("value");
				
				ticketDevice = value;
				ticketDeviceId = ticketDevice.DbId;
			}
		}

		/// <summary>
		/// True only when the pack is set and all six devices are non-null with WasDriverLoaded
		/// true; the checks run in field order and stop at the first failure. For example, a
		/// payment device whose driver did not load makes this false even though every reference is
		/// filled. The article is not checked.
		/// </summary>
		public Boolean IsInIntegrityState
		{
			get
			{
				if(pack == null)  
					return false;
                				
				if (inputDevice == null || !inputDevice.WasDriverLoaded)
					return false;

				if(outputDevice == null || !outputDevice.WasDriverLoaded)
					return false;

				if(actionDevice == null || !actionDevice.WasDriverLoaded)
					return false;

				if(paymentDevice == null || !paymentDevice.WasDriverLoaded)
					return false;

				if(receiptPrinter == null || !receiptPrinter.WasDriverLoaded)
					return false;

				if(ticketDevice == null || !ticketDevice.WasDriverLoaded)
					return false;

				return true;
			}
		}


		
		#endregion

        #region public methods

        /// <summary>
        /// Returns false for a null target or when the stored base part differs, then compares each
        /// reference pair: both null counts as equal, exactly one null as unequal, and otherwise
        /// the member's own comparison decides. The first mismatch returns at once.
        /// </summary>
        public bool EqualsByContent(VirtualDevice target)
        {
            if (target == null)
            {
                return false;
            }
            if (!base.EqualsByContent(target))
            {
                return false;
            }

            // BaseArticle
            if (this.article == null)
            {
                if (target.article != null)
                {
                    return false;
                }
            }
            else 
            {
                if (target.article == null)
                {
                    return false;
                }
                if (!this.article.EqualsByContent(target.article))
                {
                    return false;
                }
            }

            // Pack
            if (this.pack == null)
            {
                if (target.pack != null)
                {
                    return false;
                }
            }
            else 
            {
                if (target.pack == null)
                {
                    return false;
                }
                // The pack is compared with Object.Equals, so the result depends on Pack's Equals
                // rather than on a content comparison like the other members.
                if (!Object.Equals(this.pack, target.pack))
                {
                    return false;
                }
            }

            // Device
            if (this.inputDevice == null)
            {
                if (target.inputDevice != null)
                {
                    return false;
                }
            }
            else 
            {
                if (target.inputDevice == null)
                {
                    return false;
                }
                if (!this.inputDevice.EqualsByContent(target.inputDevice))
                {
                    return false;
                }
            }

            // Device
            if (this.outputDevice == null)
            {
                if (target.outputDevice != null)
                {
                    return false;
                }
            }
            else 
            {
                if (target.outputDevice == null)
                {
                    return false;
                }
                if (!this.outputDevice.EqualsByContent(target.outputDevice))
                {
                    return false;
                }
            }

            // Device
            if (this.actionDevice == null)
            {
                if (target.actionDevice != null)
                {
                    return false;
                }
            }
            else 
            {
                if (target.actionDevice == null)
                {
                    return false;
                }
                if (!this.actionDevice.EqualsByContent(target.actionDevice))
                {
                    return false;
                }
            }

            // Device
            if (this.paymentDevice == null)
            {
                if (target.paymentDevice != null)
                {
                    return false;
                }
            }
            else 
            {
                if (target.paymentDevice == null)
                {
                    return false;
                }
                if (!this.paymentDevice.EqualsByContent(target.paymentDevice))
                {
                    return false;
                }
            }

            // Device
            if (this.receiptPrinter == null)
            {
                if (target.receiptPrinter != null)
                {
                    return false;
                }
            }
            else 
            {
                if (target.receiptPrinter == null)
                {
                    return false;
                }
                if (!this.receiptPrinter.EqualsByContent(target.receiptPrinter))
                {
                    return false;
                }
            }

            // Device
            if (this.ticketDevice == null)
            {
                if (target.ticketDevice != null)
                {
                    return false;
                }
            }
            else 
            {
                if (target.ticketDevice == null)
                {
                    return false;
                }
                if (!this.ticketDevice.EqualsByContent(target.ticketDevice))
                {
                    return false;
                }
            }

            // Reached only when the base part and all eight reference pairs have matched.
            return true;
        }

        /// <summary>
        /// Copies into an existing VirtualDevice in place and throws ArgumentNullException for a
        /// null target. For each reference a null source clears the target's field; otherwise an
        /// existing target object is reused and overwritten by the member's CloneTo, and a missing
        /// one is first created from the source. Fields are written directly, so the target's id
        /// fields change only through base.CloneTo.
        /// </summary>
        public void CloneTo(VirtualDevice target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            base.CloneTo(target);

            // BaseArticle
            if (this.article == null)
            {
                target.article = null;
            }
            else 
            {
                if (target.article == null)
                {
                    // A missing article is built with the copy constructor and CloneTo then runs
                    // on it as well, so both branches end with the same CloneTo copy.
                    target.article = new BaseArticle(this.article);
                }
                this.article.CloneTo(target.article);
            }

            // Pack
            if (this.pack == null)
            {
                target.pack = null;
            }
            else 
            {
                if (target.pack == null)
                {
                    // For the pack, a missing target is filled by Clone alone; CloneTo is used
                    // only when a target pack already exists.
                    target.pack = (Pack) this.pack.Clone();
                }
                else 
                {
                    this.pack.CloneTo(target.pack);
                }
            }

            // Device
            if (this.inputDevice == null)
            {
                target.inputDevice = null;
            }
            else 
            {
                if (target.inputDevice == null)
                {
                    // Copy constructor followed by CloneTo, the same two steps as for the article;
                    // the other device blocks repeat this pattern.
                    target.inputDevice = new QuaneRen.MP2003.DeviceSupport.Entities.Device(this.inputDevice);
                }
                this.inputDevice.CloneTo(target.inputDevice);
            }

            // Device
            if (this.outputDevice == null)
            {
                target.outputDevice = null;
            }
            else 
            {
                if (target.outputDevice == null)
                {
                    target.outputDevice = new QuaneRen.MP2003.DeviceSupport.Entities.Device(this.outputDevice);
                }
                this.outputDevice.CloneTo(target.outputDevice);
            }

            // Device
            if (this.actionDevice == null)
            {
                target.actionDevice = null;
            }
            else 
            {
                if (target.actionDevice == null)
                {
                    target.actionDevice = new QuaneRen.MP2003.DeviceSupport.Entities.Device(this.actionDevice);
                }
                this.actionDevice.CloneTo(target.actionDevice);
            }

            // Device
            if (this.paymentDevice == null)
            {
                target.paymentDevice = null;
            }
            else 
            {
                if (target.paymentDevice == null)
                {
                    target.paymentDevice = new QuaneRen.MP2003.DeviceSupport.Entities.Device(this.paymentDevice);
                }
                this.paymentDevice.CloneTo(target.paymentDevice);
            }

            // Device
            if (this.receiptPrinter == null)
            {
                target.receiptPrinter = null;
            }
            else 
            {
                if (target.receiptPrinter == null)
                {
                    target.receiptPrinter = new QuaneRen.MP2003.DeviceSupport.Entities.Device(this.receiptPrinter);
                }
                this.receiptPrinter.CloneTo(target.receiptPrinter);
            }

            // Device
            if (this.ticketDevice == null)
            {
                target.ticketDevice = null;
            }
            else 
            {
                if (target.ticketDevice == null)
                {
                    target.ticketDevice = new QuaneRen.MP2003.DeviceSupport.Entities.Device(this.ticketDevice);
                }
                this.ticketDevice.CloneTo(target.ticketDevice);
            }
        }

        /// <summary>
        /// Builds a fresh VirtualDevice, copies the stored part with base.CloneTo, and fills each
        /// non-null reference with the result of the copy constructor or Clone instead of this
        /// instance's reference.
        /// </summary>
        public override object Clone()
        {
            VirtualDevice target = new VirtualDevice();
            base.CloneTo(target);

            // BaseArticle
            if (this.article != null)
            {
                // Here the article gets only its copy constructor, whereas CloneTo also runs the
                // article's CloneTo on the new object.
                target.article = new BaseArticle(this.article);
            }
            else 
            {
                target.article = null;
            }

            // Pack
            if (this.pack != null)
            {
                target.pack = (Pack) this.pack.Clone();
            }
            else 
            {
                target.pack = null;
            }

            // Device
            if (this.inputDevice != null)
            {
                target.inputDevice = (QuaneRen.MP2003.DeviceSupport.Entities.Device)this.inputDevice.Clone();
            }
            else 
            {
                target.inputDevice = null;
            }

            // Device
            if (this.outputDevice != null)
            {
                target.outputDevice = (QuaneRen.MP2003.DeviceSupport.Entities.Device)this.outputDevice.Clone();
            }
            else 
            {
                target.outputDevice = null;
            }

            // Device
            if (this.actionDevice != null)
            {
                target.actionDevice = (QuaneRen.MP2003.DeviceSupport.Entities.Device)this.actionDevice.Clone();
            }
            else 
            {
                target.actionDevice = null;
            }

            // Device
            if (this.paymentDevice != null)
            {
                target.paymentDevice = (QuaneRen.MP2003.DeviceSupport.Entities.Device)this.paymentDevice.Clone();
            }
            else 
            {
                target.paymentDevice = null;
            }

            // Device
            if (this.receiptPrinter != null)
            {
                target.receiptPrinter = (QuaneRen.MP2003.DeviceSupport.Entities.Device)this.receiptPrinter.Clone();
            }
            else 
            {
                target.receiptPrinter = null;
            }

            // Device
            if (this.ticketDevice != null)
            {
                target.ticketDevice = (QuaneRen.MP2003.DeviceSupport.Entities.Device)this.ticketDevice.Clone();
            }
            else 
            {
                target.ticketDevice = null;
            }

            return target;
        }

        #endregion

		#region Private fields

		/// <summary>
		/// Reference fields behind the properties; the id fields the setters update, such as packID
		/// and inputDeviceId, are not declared in this class and come from the base class.
		/// </summary>
		private BaseArticle article;

		private Pack pack;

		/// <summary>
		/// The six device fields are checked in this order by IsInIntegrityState and handled in
		/// this order by the comparison and copy methods.
		/// </summary>
		private QuaneRen.MP2003.DeviceSupport.Entities.Device inputDevice;

		private QuaneRen.MP2003.DeviceSupport.Entities.Device outputDevice;		

		private QuaneRen.MP2003.DeviceSupport.Entities.Device actionDevice;

		private QuaneRen.MP2003.DeviceSupport.Entities.Device paymentDevice;

		private QuaneRen.MP2003.DeviceSupport.Entities.Device receiptPrinter;

        private QuaneRen.MP2003.DeviceSupport.Entities.Device ticketDevice;
        
		#endregion 		
	}
}
