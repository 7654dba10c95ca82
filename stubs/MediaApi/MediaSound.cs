// Stands in for the phone API's MediaSound (a sound resource of the i-mode Java API), which
// Sound.Truck names only as a type.
public class MediaSound
{
}
