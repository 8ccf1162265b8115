/*
 * Enumerates the activation states, marked for XML serialization as a named type.
 */
namespace RALVOVIA.Times.LicenseEngine {
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  public enum ActivationStatus {
    NotActivated,
    Activated,
    Abused,
    Retired,
    DoesNotExist
  }
}
