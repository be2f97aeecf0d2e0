using System;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Группа контрагентов (COMPANYGRP).
	/// </summary>
	[Serializable]
	public class CompanyGrp : BaseGroup
	{
	}
}
