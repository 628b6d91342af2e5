/*
 * Gathers the distinct formulas, or the distinct non-blank values, of the family-type parameters
 * behind the grid's selected cells, and returns each list sorted. A cell is mapped to a parameter
 * by reading the FamilyTypeInfo stored in its row's ColumnName_AGACurrentFamilyTypeInfo cell, then
 * matching the cell's column name against each parameter's ParameterName or ParameterNameGuid. A
 * helper can wrap such strings in double quotes, and the designer container is created and
 * released here.
 */
namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
	using BraveNo.Revit.Extentions.Common.Controls;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Linq;
	using BelvaTro.SmartBrowser.Models.FamilyLibrary;
	using System.Windows.Forms;
	using System.Collections.Generic;
	
	public partial class SB_BidBrowser2 : BidBrowserModify2
	{
		/// <summary>
		/// selectedParameter is overwritten on every match, so afterwards it holds the last
		/// parameter matched in selection order, even one without a formula; it is left unchanged
		/// if no cell matches.
		/// </summary>
		private List<string> GetFormulasFromSelectedCells(ref ParameterData selectedParameter)
		{
			List<string> list = new List<string>();
			IEnumerator enumerator = dataGridView.SelectedCells.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DataGridViewCell dataGridViewCell = (DataGridViewCell)enumerator.Current;
					// Rows whose stored FamilyTypeInfo is null are skipped.
					FamilyTypeInfo familyTypeInfo = (FamilyTypeInfo)dataGridViewCell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
					if (familyTypeInfo != null)
					{
						// Find returns the first parameter whose name or ParameterNameGuid equals
						// the column name.
						ParameterData parameterData = familyTypeInfo.typeParamsCurrent.Find((ParameterData p) => p.ParameterName == dataGridViewCell.OwningColumn.Name || p.ParameterNameGuid == dataGridViewCell.OwningColumn.Name);
						if (parameterData != null)
						{
							selectedParameter = parameterData;
							// Only formula-driven parameters with a non-blank formula count, and
							// Contains keeps each formula once.
							if (selectedParameter.IsDeterminedByFormula && !string.IsNullOrWhiteSpace(selectedParameter.Formula) && !list.Contains(selectedParameter.Formula))
							{
								list.Add(selectedParameter.Formula);
							}
						}
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			// The list is never null here, so this only skips sorting when nothing was collected;
			// sorting uses the default culture-aware string order.
			if (list != null && list.Count > 0)
			{
				list = (from x in list
					orderby x
					select x).ToList<string>();
			}
			return list;
		}
		private List<string> GetValuesFromSelectedCells()
		{
			List<string> list = new List<string>();
			IEnumerator enumerator = dataGridView.SelectedCells.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DataGridViewCell dataGridViewCell = (DataGridViewCell)enumerator.Current;
					FamilyTypeInfo familyTypeInfo = (FamilyTypeInfo)dataGridViewCell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
					if (familyTypeInfo != null)
					{
						ParameterData parameterData = familyTypeInfo.typeParamsCurrent.Find((ParameterData p) => p.ParameterName == dataGridViewCell.OwningColumn.Name || p.ParameterNameGuid == dataGridViewCell.OwningColumn.Name);
						// Duplicates are found by exact string equality, so "1" and "1.0" are both
						// kept.
						if (parameterData != null && !string.IsNullOrWhiteSpace(parameterData.ParameterValue) && !list.Contains(parameterData.ParameterValue))
						{
							list.Add(parameterData.ParameterValue);
						}
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			if (list != null && list.Count > 0)
			{
				list = (from x in list
					orderby x
					select x).ToList<string>();
			}
			return list;
		}
		private void AddDoubleQuotesInStartAndEndOfValues(ref List<string> values)
		{
			if (values != null && values.Count > 0)
			{
				for (int i = 0; i < values.Count; i++)
				{
					// For example, abc becomes "abc"; any quotes already inside a value are kept
					// as they are.
					values[i] = "\"" + values[i] + "\"";
				}
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Creates the container that Dispose releases when disposing is true.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			base.AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
