/*
 * Adds nothing to BoardObject; it is the shared base type for gifts.
 */
using UnityEngine;

public class GiftBehaviour : BoardObject {

}
