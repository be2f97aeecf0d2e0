/*
 * Turns one account-type row into an AccountType. The ID column goes to the constructor; name,
 * value, kind and max credit are set by the initializer, with MaxCredit read as a decimal and
 * wrapped in Money. No column is checked for DBNull, so a null numeric column makes Convert throw.
 */
using System;
using System.Data;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class AccountTypeMapper
    {
        public static AccountType CreateFromRow(DataRow accountTypeRow)
        {
            return new AccountType(Convert.ToInt32(accountTypeRow[SyncConst.AccountType.AccountTypeID]))
            {
                AccountTypeName = accountTypeRow[SyncConst.AccountType.AccountTypeName].ToString(),
                AccountTypeValue = Convert.ToInt32(accountTypeRow[SyncConst.AccountType.AccountTypeValue]),
                AccountKindValue = Convert.ToInt32(accountTypeRow[SyncConst.AccountType.AccountKindValue]),
                MaxCredit = new Money(Convert.ToDecimal(accountTypeRow[SyncConst.AccountType.MaxCredit]))
            };
        }
    }
}
