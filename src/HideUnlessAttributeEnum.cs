/*
 * Attribute carrying a field name and a field target, both fixed at construction.
 */
using System;

public class HideUnlessAttributeEnum : Attribute {
	
	public string FieldName { get; private set;}
	public string FieldTarget { get; private set;}

	public HideUnlessAttributeEnum (string fieldName, string fieldTarget) {
		this.FieldName = fieldName;
		this.FieldTarget = fieldTarget;
	}
}
