/*
 * A name and id pair for one picker entry.
 */
namespace Member.NativeApp.Models
{
    public class MemberPickerItem
    {
        public string? Name { get; set; }
        
        public string? Id { get; set; }   
    }
}
