/*
 * Declares three horizontal alignment values: left, center and right.
 */
namespace Reports
{
  public enum HAlign { left, center, right }
}
