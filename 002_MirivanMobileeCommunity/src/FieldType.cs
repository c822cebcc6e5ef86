using System;


namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Enumerates eight form field kinds, from text inputs to labels and separators, numbered from
    /// zero.
    /// </summary>
    public enum FieldType
    {
        Text,
        TextArea,
        DropDownList,
        Multichoice,
        Date,
        DateTime,
        Label,
        Separator
    }
}
