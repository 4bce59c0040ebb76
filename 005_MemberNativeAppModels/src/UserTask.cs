/*
 * An empty model class; its instances carry no data or behaviour.
 */
namespace Member.NativeApp.Models
{
    public class UserTask
    {
    }
}
