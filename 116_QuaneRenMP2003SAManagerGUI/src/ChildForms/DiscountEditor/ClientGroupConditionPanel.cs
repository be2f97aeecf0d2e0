using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
	/// <summary>
	/// ClientGroup condition
	/// </summary>
	public class ClientGroupConditionPanel : BaseClientGroupConditionPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// standart constructor
		/// </summary>
        public ClientGroupConditionPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// overrided from base
		/// </summary>
		public override ExpressionObject ExpressionObject
		{
			get
			{
				return base.ExpressionObject;
			}
			set
			{
				// The type is checked before storing because the base setter immediately loads the
				// group list through a cast. A null value also fails the is test and throws.
				if (!(value is ClientGroupCondition))
				{
					throw new SaManagerException(UIResourceManager.GetString(MessageCode.InvalidCondition));
				}

				base.ExpressionObject = value;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
