/*
 * Six site kinds valued 1 to 6; the zero default names no member.
 */
namespace FENVALIX.ExhibitionHall {
    public enum SiteType {
        展会 = 1, 
        摊位 = 2, 
        商场 = 3, 
        商品展示 = 4, 
        产品展示 = 5,
        暇逛=6
    }
}
