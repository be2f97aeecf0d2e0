// The condition files throw MPDiscountException without naming its namespace: it is the till's, in 180's Exceptions.
global using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
