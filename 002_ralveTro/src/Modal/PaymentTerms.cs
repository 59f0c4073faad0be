/*
 * An Item text with an int Value; four subclasses reuse this exact shape under other names.
 */
namespace ralveTro.Modal
{
    public class PaymentTerms
    {
        public string Item { get; set; }
        public int Value { get; set; }
    }
    public class Companies : PaymentTerms { }
    public class Divission : PaymentTerms { }
    public class SalesType : PaymentTerms { }
    public class CustStatus : PaymentTerms { }
}
