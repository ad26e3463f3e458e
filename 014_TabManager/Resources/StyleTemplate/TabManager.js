[
  {
    "Key": "_RS_Dark_ThemeStyle2",
    "Category": "Dark",
    "Styles": {
      "TabItem": {
        "NormalStyle": { "Background": "Background 2", "Foreground": "Text 2" },
        "HoverStyle": { "Background": "Background 2 10", "Foreground": "Text2 25" },
        "SelectedStyle": { "Background": "Background 2 75", "Foreground": "Text2 -80" }
      }
    }
  },
  {
    "Key": "_RS_NewFashionStyle1",
    "Category": "Light",
    "Styles": {
      "TabItem": {
        "NormalStyle": { "Background": "Background 1", "Foreground": "Text 1" },
        "HoverStyle": { "Background": "Background 1 10" },
        "SelectedStyle": { "Background": "Accent 1", "Foreground": "Background 1" }
      }
    }
  }
];
