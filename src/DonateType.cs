/// <summary>
/// The donation a DonateButton makes. Each value is the product's amount, and IAP builds the
/// product id from it; Personalized leaves the app for PayPal instead.
/// </summary>
public enum DonateType
{
    Personalized = 0,
    One = 1,
    Seven = 7,
    Ten = 10,
    TwentyFive = 25,
    Fifty = 50
}
