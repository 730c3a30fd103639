/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace DeviceUI
{
    public class Bitmap
    {
        public Bitmap() 
        { 
      
        }
    }
}
