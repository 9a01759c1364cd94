namespace MTProtocol
{
    /// <summary>
    /// Inspector label of a field; it has no effect at run time.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class LabelAttribute : System.Attribute
    {
        public string label;

        public LabelAttribute(string label)
        {
            this.label = label;
        }
    }
}
