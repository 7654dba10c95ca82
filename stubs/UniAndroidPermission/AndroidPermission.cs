// Stands in for the UniAndroidPermission plug-in's permission enum (Android runtime permissions).
public enum AndroidPermission
{
	WRITE_EXTERNAL_STORAGE,
}
