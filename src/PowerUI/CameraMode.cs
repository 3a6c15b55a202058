/*
 * Camera projection choice, perspective or orthographic, with explicit values 0 and 1.
 */
namespace PowerUI{
	
	public enum CameraMode{
		Perspective=0,
		Orthographic=1
	}
	
}
