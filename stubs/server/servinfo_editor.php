[
  { "name": "editor", "res_url": "http://127.0.0.1:8000/res/", "hide_error": 0, "is_shenhe": 0 }
]
