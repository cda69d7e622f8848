/*
 * Three enums of ad request settings: child-directed treatment, under-age consent and maximum
 * content rating. The first two use -1 for unspecified, while the rating enum puts unspecified
 * last, at 4.
 */
namespace PrivaLix
{
    public enum MTTagForChildDirectedTreatment{
        TagForChildDirectedTreatmentUnspecified = -1,
          TagForChildDirectedTreatmentFalse = 0,     
        TagForChildDirectedTreatmentTrue  = 1
        }
    public enum MTTagForUnderAgeOfConsent{
        TagForUnderAgeOfConsentUnspecified = -1,
        TagForUnderAgeOfConsentFalse = 0,
        TagForUnderAgeOfConsentTrue = 1
    }
    public enum MTMaxAdContentRating{
        MaxAdContentRatingG = 0,
        MaxAdContentRatingPg = 1,
        MaxAdContentRatingT = 2,
        MaxAdContentRatingMa = 3,
        MaxAdContentRatingUnspecified = 4
    }
}
