/*
 * Compares a blackboard float with a threshold using one of five operators. The same enum drives
 * both the check in OnCheck and the node label, through an extension method that turns each member
 * into its operator symbol.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
	[Description("Checks if a float has reached a certain threshold")]
	public class ValueReachedThresholdCT : ConditionTask
	{
		public ComparisonType comparisonType;

		[BlackboardOnly]
		public BBParameter<float> value;
		public BBParameter<float> threshold;
		
		protected override string info
		{
			get { return $"{value} {comparisonType.GetOperatorText()} {threshold}"; }
		}

		protected override bool OnCheck()
		{
			// Uses exact float comparisons; for example, value 2 against threshold 2 passes
			// GreaterOrEqual, LessThanOrEqual and Equal but fails GreaterThan and LessThan. An
			// enum value outside the five throws.
			return comparisonType switch
			{
				ComparisonType.GreaterThan => value.value > threshold.value,
				ComparisonType.GreaterOrEqual => value.value >= threshold.value,
				ComparisonType.LessThan => value.value < threshold.value,
				ComparisonType.LessThanOrEqual => value.value <= threshold.value,
				ComparisonType.Equal => value.value == threshold.value,
				_ => throw new NotImplementedException()
			};
		}

		/// <summary>
		/// A new member needs matching cases in both OnCheck and GetOperatorText, or each one
		/// throws NotImplementedException for it.
		/// </summary>
		public enum ComparisonType
		{
			GreaterThan,
			GreaterOrEqual,
			LessThan,
			LessThanOrEqual,
			Equal
		}
	}

	/// <summary>
	/// Maps each comparison to the operator symbol shown in the condition's info label; values it
	/// does not list throw.
	/// </summary>
	static class ComparisonTypeExtensions
	{
		public static string GetOperatorText(this ValueReachedThresholdCT.ComparisonType ct) =>
			ct switch
			{
				ValueReachedThresholdCT.ComparisonType.GreaterThan => ">",
				ValueReachedThresholdCT.ComparisonType.GreaterOrEqual => ">=",
				ValueReachedThresholdCT.ComparisonType.LessThan => "<",
				ValueReachedThresholdCT.ComparisonType.LessThanOrEqual => "<=",
				ValueReachedThresholdCT.ComparisonType.Equal => "==",
				_ => throw new NotImplementedException(),
			};
	}
}
