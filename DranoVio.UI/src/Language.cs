/*
 * Lists the supported UI languages as two-letter codes with fixed values 0 to 5, each carrying an
 * English name through the DataAnnotations Display attribute.
 */
namespace DranoVio.UI
{
    using System.ComponentModel.DataAnnotations;
    public enum Language
    {
        [Display(Name = "Czech")]
        cs = 0,
        [Display(Name = "English")]
        en = 1,
        [Display(Name = "French")]
        fr = 2,
        [Display(Name = "Hungarian")]
        hu = 3,
        [Display(Name = "Japanese")]
        ja = 4,
        [Display(Name = "Polish")]
        pl = 5,
    }
}
