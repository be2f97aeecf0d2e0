/*
 * Holds an article's id, name, short name and group id as a serializable value whose properties
 * are read-only from outside. Equality and hashing use only the id, while EqualsByContent compares
 * all four fields. Clone and CloneTo copy all four fields, and CloneTo overwrites an existing
 * instance in place.
 */
using System;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
    /// <summary>
    /// Базовые данные про артикул
    /// </summary>
    [Serializable]
    public sealed class BaseArticle : ICloneable
    {
        #region Поля

        private int dbId;

        private string name;

        private string sName;

        private int groupId;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Used only by Clone, which fills the empty instance through CloneTo.
        /// </summary>
        private BaseArticle()
        {
        }

        /// <summary>
        /// Copies all four fields; a null instance throws NullReferenceException when its fields
        /// are read.
        /// </summary>
        public BaseArticle(BaseArticle instance)
            : this(instance.dbId, instance.name, instance.sName, instance.groupId)
        {
        }

        public BaseArticle(int dbId, string name, string sName, int groupId)
        {
            this.dbId = dbId;
            this.name = name;
            this.sName = sName;
            this.groupId = groupId;
        }

        #endregion

        #region Свойства и индексатор

        /// <summary>
        /// Идентификатор
        /// </summary>
        public int DbId
        {
            get
            {
                return dbId;
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Короткое имя
        /// </summary>
        public string SName
        {
            get
            {
                return sName;
            }
        }

        /// <summary>
        /// Идентификатор группы
        /// </summary>
        public int GroupId
        {
            get
            {
                return groupId;
            }
        }

        #endregion

        #region Работа с данными и кодом

        /// <summary>
        /// Two articles with the same dbId are equal even when their names or group differ; use
        /// EqualsByContent to compare everything.
        /// </summary>
        public override bool Equals(object obj)
        {
            BaseArticle target = obj as BaseArticle;

            if (target == null)
            {
                return false;
            }

            // Сравнение по идентификатору
            return target.dbId == dbId;
        }

        /// <summary>
        /// Hashing only dbId keeps hash codes consistent with Equals, so articles work as
        /// dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return dbId.GetHashCode();
        }

        /// <summary>
        /// Сравнение по всем параметрам
        /// </summary>
        public bool EqualsByContent(BaseArticle target)
        {
            if (target == null)
            {
                return false;
            }

            // Сравнение по всем параметрам
            return target.dbId == dbId && target.name == name && target.sName == sName && target.groupId == groupId;
        }

        /// <summary>
        /// Сделать точную копию
        /// </summary>
        public void CloneTo(BaseArticle target)
        {
            // Writes straight into the target's private fields, which lets an otherwise read-only
            // instance be changed in place; strings are shared by reference.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            target.dbId = dbId;
            target.name = name;
            target.sName = sName;
            target.groupId = groupId;
        }

        /// <summary>
        /// Создает точную копию
        /// </summary>
        public object Clone()
        {
            // The private constructor leaves the fields at their defaults until CloneTo overwrites
            // all of them.
            BaseArticle result = new BaseArticle();
            CloneTo(result);

            return result;
        }

        #endregion
    }      
}
