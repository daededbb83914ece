/*
 * Attribute that records a field name and an inversion flag, both set only by its constructor.
 */
using System;

public class HideUnlessAttribute : Attribute {

    public HideUnlessAttribute(string fieldName, bool inverted = false) {
        FieldName = fieldName;
        Inverted = inverted;
    }

    public string FieldName { get; private set; }
    public bool Inverted { get; private set; }

}
