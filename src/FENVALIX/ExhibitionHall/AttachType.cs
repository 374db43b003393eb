  namespace FENVALIX.ExhibitionHall{
      /// <summary>
      /// Which surface a component snaps to; none is the initial value, meaning the component is
      /// attached to nothing.
      /// </summary>
      public enum AttachType
      {
          none,  //初始化，不吸附到另一个构件上
          wall, //墙吸附
          floor,//地板吸附
          ceiling,//天花板吸附
          imgSlot,//图片插槽吸附
          qjImg,//别人的qjimg上
          textSlot,//文字插槽
          mpanel,//吸附到m面板上
          trigger,//吸附到trigger上
          wallBoard,//吸附到wallBoard上
      }     
  }
