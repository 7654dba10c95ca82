// Stands in for the phone API's MediaPresenter (the player of a media resource of the i-mode Java
// API), which Sound.Truck names only as a type.
public class MediaPresenter
{
}
