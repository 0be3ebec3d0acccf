/*
 * Callback types that receive the other 2D collider or collision.
 */
using UnityEngine;

public delegate void colliderDelegate2D(Collider2D other);
public delegate void collisionDelegate2D(Collision2D other);
