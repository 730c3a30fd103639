namespace DeviceUI
{
    /// <summary>The element type of Device.profileNameEdit, a list nothing fills.</summary>
    public class ProfileNameEditClass
    {
    }
}
