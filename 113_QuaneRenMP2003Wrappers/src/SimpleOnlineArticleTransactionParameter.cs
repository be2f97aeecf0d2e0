/*
 * Carries one online-article parameter as a serialisable value: id, description, a string value
 * and three flags. The internal constructor copies a domain OnlineArticleTransactionParameter and
 * turns its value into text. The public constructors build parameters without a value, which is
 * filled in later through the Value setter, the only mutable member.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;

namespace QuaneRen.MP2003.Wrappers {
	///<summary>Класс обертка для OnlineArticleTransactionParameter. Информация для передачи параметров в Online приложения</summary>
	[Serializable]
    public class SimpleOnlineArticleTransactionParameter {
		private int id;					//Идентификатор параметра
		private string description;		//Комментарий
		private string value;			//Запрашиваемые параметры. Заполняются значениями onlineArticleServices
		private bool needFill;			//Признак необходимости заполнения
		private bool formOut;			//Признак необходимости вывода данных на форму
		private bool indicatorOut;		//Признак необходимости вывода в дисплей

		/// <summary>
		/// Builds the wrapper from the domain parameter, copying its id, description, value text,
		/// NeedFill and IndicatorOut.
		/// </summary>
		internal SimpleOnlineArticleTransactionParameter(OnlineArticleTransactionParameter parameter) {
			this.id = parameter.Id;
			this.description = parameter.Description;
			// The domain parameter's Value must not be null, since ToString is called on it
			// directly.
			this.value = parameter.Value.ToString();
			this.needFill = parameter.NeedFill;
			this.indicatorOut = parameter.IndicatorOut;
		}

		///<summary>Конструктор</summary>
		public SimpleOnlineArticleTransactionParameter(int id, string description, bool indicatorOut, bool needFill, bool formOut) {
			// All shorter public constructors end here. The three- and four-argument ones pass
			// formOut false, the two- and three-argument ones pass needFill true, and the
			// two-argument one also passes indicatorOut false. Value stays null until it is set.
			this.id = id;
			this.description = description;
			this.needFill = needFill;
			this.indicatorOut = indicatorOut;
			this.formOut = formOut;
		}

		///<summary>Конструктор</summary>
		public SimpleOnlineArticleTransactionParameter(int id, string description, bool indicatorOut, bool needFill) : this(id, description, indicatorOut, needFill, false) {
		}

		///<summary>Конструктор</summary>
		public SimpleOnlineArticleTransactionParameter(int id, string description) : this(id, description, false, true, false){
		}

		///<summary>Конструктор</summary>
		public SimpleOnlineArticleTransactionParameter(int id, string description, bool indicatorOut) : this(id, description, indicatorOut, true, false) {}
		
		///<summary>Id</summary>
		public int Id {
			get {
				return this.id;
			}
		}

		///<summary>NeedFill</summary>
		public bool NeedFill {
			get {
				return this.needFill;
			}
		}

		///<summary>formOut</summary>
		public bool FormOut {
			get {
				return this.formOut;
			}
		}

		///<summary>IndicatorOut</summary>
		public bool IndicatorOut {
			get {
				return this.indicatorOut;
			}
		}

		///<summary>Описание</summary>
		public string Description {
			get {
				return this.description;
			}
		}

		///<summary>Значение</summary>
		public string Value {
			get {
				return this.value;
			}
			// The only setter on the type; every other member is fixed at construction.
			set {
				this.value = value;
			}
		}
	}
}
